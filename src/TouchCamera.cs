/*
 * Moves and zooms the camera by touch each frame unless UI input is active: one finger pans after
 * being held for HoldingTime, and two fingers pinch-zoom, pan and optionally rotate. Pan limits
 * are recomputed first with the same calculation as MouseZoomPan. Finger movement turns off
 * CameraFollowChar and sets hasChanged.
 */
using UnityEngine;

public class TouchCamera : MonoBehaviour
{
    public float panLeft;
    public float panBottom;
    public float panRight;
    public float panTop;

    public bool enableRotation;
    Vector2 oldTouchVector;
    float oldTouchDistance;

	public bool hasChanged;
	public const float HoldingTime = 0.2f;
	float ticker = 0;

	public int borderCellsAllowed = 10;
	public float minOrthSize = 1;
	public float maxOrthSize = 14;

	/// <summary>
	/// Last frame's touch positions; a null first entry means no gesture is tracked, and a non-null
	/// second entry marks a two-finger gesture.
	/// </summary>
	Vector2?[] oldTouchPositions = {
      null,
      null
  };

	void updateCameraBounds() {
		float levelWidth =World.instance ? World.TileSize*World.instance.getLevel().width():10f;
		float levelHeight = World.instance ? World.TileSize*World.instance.getLevel().height():10f;
		float minX = levelWidth/2f+ -World.TileSize;
		float minY = levelHeight/2+-World.TileSize;

		float orthoSize = Camera.main.orthographicSize- borderCellsAllowed*World.TileSize;
		if(orthoSize > levelHeight/2)
			orthoSize = levelHeight/2;
		float hl = orthoSize * Screen.width/Screen.height;
		if(hl > levelWidth/2)
			hl = levelWidth/2;
		panLeft = minX + hl-levelWidth/2;
		panRight = minX + levelWidth/2 - hl;
		panBottom = minY + orthoSize-levelHeight/2;
		panTop = minY + levelHeight/2 - orthoSize;
	}

    void Update()
    {
		if(UI.ClickBlockCount>0 || World.touchOnUI || World.hasSwiped)
			return;

		updateCameraBounds();

		Camera camera = Camera.main;
        if (Input.touchCount == 0)
        {
            oldTouchPositions[0] = null;
            oldTouchPositions[1] = null;
			ticker = 0;
        }
        else if (Input.touchCount == 1)
        {
			ticker += Time.deltaTime;
            // Starts a fresh one-finger drag on the first touch frame or right after a two-finger
            // gesture, so the pan does not jump from the old pinch position.
            if (oldTouchPositions[0] == null || oldTouchPositions[1] != null)
            {
                oldTouchPositions[0] = Input.GetTouch(0).position;
                oldTouchPositions[1] = null;
            }
            else
            {
				if (ticker > HoldingTime) {
					Vector2 newTouchPosition = Input.GetTouch (0).position;

					// Orthographic size is half the view height, so pixels × size / pixelHeight ×
					// 2 gives world units; e.g. size 5, height 1000, a 100 px drag moves 1 unit,
					// opposite to the finger.
					transform.position += transform.TransformDirection (((Vector2)(oldTouchPositions [0] - newTouchPosition) 
								* camera.orthographicSize / camera.pixelHeight) * 2f);
					transform.position = new Vector3 (transform.position.x, transform.position.y, transform.position.z);

					oldTouchPositions [0] = newTouchPosition;
					if (Input.GetTouch (0).phase == TouchPhase.Moved) {
						Camera.main.GetComponent<CameraFollowChar> ().enabled = false;
						hasChanged = true;
					}
				}
			}
        }
        else
        {
			if (oldTouchPositions [1] == null) {
				oldTouchPositions [0] = Input.GetTouch (0).position;
				oldTouchPositions [1] = Input.GetTouch (1).position;
				oldTouchVector = (Vector2)(oldTouchPositions [0] - oldTouchPositions [1]);
				oldTouchDistance = oldTouchVector.magnitude;
			} else {
				Vector2 screen = new Vector2 (camera.pixelWidth, camera.pixelHeight);

				Vector2[] newTouchPositions = {
					Input.GetTouch (0).position,
					Input.GetTouch (1).position
				};
				Vector2 newTouchVector = newTouchPositions [0] - newTouchPositions [1];
				float newTouchDistance = newTouchVector.magnitude;

				// Adding the fingers' midpoint offset from screen centre before resizing and
				// subtracting it after keeps the world point under the fingers fixed while
				// zooming.
				transform.position += transform.TransformDirection (((Vector2)(oldTouchPositions [0] + oldTouchPositions [1] - screen)
						* camera.orthographicSize / screen.y));
				if (enableRotation) {
					// The 2D cross product over both lengths is the sine of the turn; the clamp
					// keeps Asin defined despite rounding, and dividing by Deg2Rad gives degrees.
					transform.localRotation *=
						Quaternion.Euler (new Vector3 (0, 0, Mathf.Asin (Mathf.Clamp ((oldTouchVector.y * newTouchVector.x - oldTouchVector.x * newTouchVector.y) / oldTouchDistance / newTouchDistance, -1f, 1f)) / Mathf.Deg2Rad));
				}
				// Spreading the fingers lowers the size and zooms in, e.g. 200 px to 400 px halves
				// it before the clamp.
				camera.orthographicSize *= oldTouchDistance / newTouchDistance;
				camera.orthographicSize = Mathf.Clamp (camera.orthographicSize, minOrthSize, maxOrthSize);
				transform.position -= transform.TransformDirection (((Vector2)(newTouchPositions [0] + newTouchPositions [1] - screen)
						* camera.orthographicSize / screen.y));

				oldTouchPositions [0] = newTouchPositions [0];
				oldTouchPositions [1] = newTouchPositions [1];
				oldTouchVector = newTouchVector;
				oldTouchDistance = newTouchDistance;
				if (Input.GetTouch (0).phase == TouchPhase.Moved) {
					Camera.main.GetComponent<CameraFollowChar> ().enabled = false;
					hasChanged = true;
				}
			}

        }
    }

}
