/*
 * Lets the left mouse button act as a touch. InputHelper returns the real touches plus one touch
 * built from the mouse. The state of that touch lives in a static TouchCreator kept between calls,
 * which is how its phase and movement delta are derived. TouchCreator then copies those fields
 * into a UnityEngine.Touch value.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds a set of settable fields that Create copies into a new Touch; fields that are never set
/// keep their zero defaults.
/// </summary>
public class TouchCreator
{
    public int fingerId;
    public TouchPhase phase;
    public Vector2 deltaPosition;
    public Vector2 position;
    public float deltaTime;
    public int tapCount;
    public float altitudeAngle;
    public float azimuthAngle;
    public float maximumPossiblePressure;
    public float pressure;
    public TouchType type;

    public Touch Create()
    {
        Touch touch = new Touch();
        touch.fingerId = fingerId;
        touch.phase = phase;
        touch.deltaPosition = deltaPosition;
        touch.position = position;
        touch.deltaTime = deltaTime;
        touch.tapCount = tapCount;
        touch.altitudeAngle = altitudeAngle;
        touch.azimuthAngle = azimuthAngle;
        touch.maximumPossiblePressure = maximumPossiblePressure;
        touch.pressure = pressure;
        touch.type = type;
        return touch;
    }
}

public static class InputHelper
{
    /// <summary>
    /// Persists between calls so that Moved and Ended can measure movement from the previous
    /// position; it is null while the button is up.
    /// </summary>
    private static TouchCreator lastFakeTouch;

    public static List<Touch> GetTouches()
    {
        List<Touch> ret = new List<Touch>();

        ret.AddRange(Input.touches);

        if (lastFakeTouch == null)
        {
            lastFakeTouch = new TouchCreator();
        }

        if (Input.GetMouseButtonDown(0))
        {
            lastFakeTouch.phase = TouchPhase.Began;
            // A press starts with zero delta at the cursor position.
            lastFakeTouch.deltaPosition = new Vector2(0, 0);
            lastFakeTouch.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            // The mouse touch always uses finger id 0.
            lastFakeTouch.fingerId = 0;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            lastFakeTouch.phase = TouchPhase.Ended;
            Vector2 curPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            lastFakeTouch.deltaPosition = curPos - lastFakeTouch.position;
            lastFakeTouch.position = curPos;
            lastFakeTouch.fingerId = 0;
        }
        else if (Input.GetMouseButton(0))
        {
            // A held button always gives Moved, even without movement; Stationary is never
            // produced.
            lastFakeTouch.phase = TouchPhase.Moved;
            Vector2 curPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            // The delta is measured from the position stored on the previous call; pressing at
            // (100, 200) and reading (110, 205) on the next frame gives Moved with delta (10, 5).
            lastFakeTouch.deltaPosition = curPos - lastFakeTouch.position;
            lastFakeTouch.position = curPos;
            lastFakeTouch.fingerId = 0;
        }
        else
        {
            // With the button up, the state is dropped, so the next press starts fresh and no
            // mouse touch is added.
            lastFakeTouch = null;
        }

        if (lastFakeTouch != null)
        {
            ret.Add(lastFakeTouch.Create());
        }

        return ret;
    }
}
