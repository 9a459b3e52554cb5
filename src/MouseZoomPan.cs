/*
 * Recomputes each frame the camera's allowed pan rectangle from the level size in tiles, the
 * camera's orthographic size and the screen aspect, falling back to a 10-unit level when no World
 * exists.
 */
using UnityEngine;

public class MouseZoomPan : MonoBehaviour
{
  public float panLeft;
  public float panBottom;
  public float panRight;
  public float panTop;

  bool isMouseDragging;
  float dragTicker;
  public bool cameraChanged;

	public int borderCellsAllowed = 10;
	public float minOrthSize = 1;
	public float maxOrthSize = 14;
	public float perspectiveZoomSpeed = 0.5f;

	void updateCameraBounds() {
		float levelWidth =World.instance ? World.TileSize*World.instance.getLevel().width():10f;
		float levelHeight = World.instance ? World.TileSize*World.instance.getLevel().height():10f;
		float minX = levelWidth/2f+ -World.TileSize;
		float minY = levelHeight/2+-World.TileSize;

		// Shrinks the view by borderCellsAllowed cells so the camera may pan that far past the
		// edge, capped at half the level height.
		float orthoSize = Camera.main.orthographicSize- borderCellsAllowed*World.TileSize;
		if(orthoSize > levelHeight/2)
			orthoSize = levelHeight/2;
		// Half the visible width in world units, capped at half the level width.
		float hl = orthoSize * Screen.width/Screen.height;
		if(hl > levelWidth/2)
			hl = levelWidth/2;
		// These reduce to hl - TileSize and levelWidth - TileSize - hl, e.g. width 20, tile 1, hl
		// 5 give 4 to 14.
		panLeft = minX + hl-levelWidth/2;
		panRight = minX + levelWidth/2 - hl;
		panBottom = minY + orthoSize-levelHeight/2;
		panTop = minY + levelHeight/2 - orthoSize;
	}

	void Update()
	{
		updateCameraBounds();
	}

	
	
}
