// Stand-in for the community SwipeManager input script: 8-way swipes and long presses from touch or mouse input.
using System;
using UnityEngine;

public enum SwipeDirection
{
	None, Up, UpRight, Right, DownRight, Down, DownLeft, Left, UpLeft
}

public class SwipeAction
{
	public SwipeDirection direction;
	public Vector2 startPosition, endPosition;
	public float duration;

	public override string ToString()
	{
		return "SwipeAction " + direction + " from (" + startPosition.x + ", " + startPosition.y + ") to (" + endPosition.x + ", " + endPosition.y + ") in " + duration + "s";
	}
}

public class SwipeManager : MonoBehaviour
{
	// Screen pixels the pointer must travel for a swipe; a hold that stays within it for longPressTime seconds is a long press.
	public float minSwipeLength = 50f;
	public float longPressTime = 0.6f;

	public event Action<SwipeAction> onSwipe;
	public event Action<SwipeAction> onLongPress;

	bool pressed, longPressSent;
	Vector2 startPos;
	float startTime;

	// Called once a frame by the owner.
	public void DetectSwipe()
	{
		bool down, held, up;
		Vector2 pos;
		if (Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			pos = touch.position;
			down = touch.phase == TouchPhase.Began;
			up = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
			held = !down && !up;
		}
		else
		{
			pos = Input.mousePosition;
			down = Input.GetMouseButtonDown(0);
			up = Input.GetMouseButtonUp(0);
			held = Input.GetMouseButton(0);
		}

		if (down)
		{
			pressed = true;
			longPressSent = false;
			startPos = pos;
			startTime = Time.time;
			return;
		}
		if (!pressed) return;
		Vector2 delta = pos - startPos;
		if (up)
		{
			pressed = false;
			if (delta.magnitude >= minSwipeLength && onSwipe != null) onSwipe(Make(Classify(delta), pos));
		}
		else if (held && !longPressSent && delta.magnitude < minSwipeLength && Time.time - startTime >= longPressTime)
		{
			longPressSent = true;
			if (onLongPress != null) onLongPress(Make(SwipeDirection.None, pos));
		}
	}

	SwipeAction Make(SwipeDirection direction, Vector2 pos)
	{
		return new SwipeAction { direction = direction, startPosition = startPos, endPosition = pos, duration = Time.time - startTime };
	}

	// Screen y grows upwards; each direction covers 45 degrees.
	static SwipeDirection Classify(Vector2 delta)
	{
		double angle = Math.Atan2(delta.y, delta.x) * 180 / Math.PI;
		int sector = (int)Math.Floor((angle + 22.5 + 360) / 45) % 8;
		switch (sector)
		{
			case 0: return SwipeDirection.Right;
			case 1: return SwipeDirection.UpRight;
			case 2: return SwipeDirection.Up;
			case 3: return SwipeDirection.UpLeft;
			case 4: return SwipeDirection.Left;
			case 5: return SwipeDirection.DownLeft;
			case 6: return SwipeDirection.Down;
			default: return SwipeDirection.DownRight;
		}
	}
}
