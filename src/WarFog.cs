using System.Collections.Generic;
using UnityEngine;
using Evlarix;

/// <summary>
/// Draws fog as one texture pixel per tile corner on a plane laid over the map.
/// </summary>
public class WarFog : MonoBehaviour {
	public GameObject warFogPrefab;
	public float layer = 1f;
	public bool isEnabled = false;
	public Color visibleColor = new Color(0, 0, 0, 0.00f);
	public Color visitedColor = new Color(0, 0, 0, 0.50f);
	public Color visitedColor_dark = new Color(0, 0, 0, 0.80f);
	public Color mappedColor = new Color(0, 0, 0.5f, 1f);
	public Color unvisitedColor = new Color(0, 0, 0, 1);
    #region FogTexture
    public Texture2D FogTexture
    {
        get
        {
            return fogTexture;
        }
    }
    #endregion

    private int[] pixels;

	private GameObject fogOfWarPlane;
	private Texture2D fogTexture;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    #region init
    /// <param name="mapWidth">Map width</param>
    /// <param name="mapHeight">Map height</param>
    public void init(int mapWidth, int mapHeight)
    {
		// Each cell-plot is 0.64 units wide, but it seems like there's always got to be at least a plot of black on the edge.
		// That means mapWidth * 0.64 >= actual width, so we need mapWidth+1.
		int width = mapWidth + 1;
		// A 10x8 map gives an 11x9 texture.
		int height = mapHeight + 1;

		if (fogOfWarPlane != null)
		{
			// Calling init again replaces the old plane, its material instance and its texture, so a
			// new map does not stack fog planes or keep the old ones' memory.
			Destroy(fogOfWarPlane.GetComponent<Renderer>().material);
			Destroy(fogOfWarPlane);
			Destroy(fogTexture);
		}

		fogOfWarPlane = GameObject.Instantiate(warFogPrefab);

		fogTexture = new Texture2D(width, height);
		
		for(int x = 0; x < width; x++) {
			for(int y = 0; y < height; y++) {
				fogTexture.SetPixel(x, y, unvisitedColor);
			}
		}
		// Bilinear filtering blends neighbouring pixels so fog edges fade across a tile instead of
		// stepping.
		fogTexture.filterMode = FilterMode.Bilinear;

		// 0.32 is half a cell, so an 11-wide texture gives a 3.52-unit plane scale.
		float planeWidth = width * 0.32f;
		float planeHeight = height * 0.32f;

		// our grid overlay is indexed by coordinates, but our quad is also using the center of the map as 0,0.
		// isometric transforms fun stuff, so we're off by just (width/2-0.32, height/2-0.16)
		fogOfWarPlane.transform.localScale = new Vector3(planeWidth, 1, planeHeight);
		fogOfWarPlane.transform.position = new Vector3(planeWidth/2 - 0.32f, planeHeight/2 - 0.16f, 0);

		fogOfWarPlane.GetComponent<Renderer>().material.SetTexture ("_MainTex", fogTexture);
		fogOfWarPlane.GetComponent<Renderer>().material.color = Color.white;

		// With fog disabled the plane still exists but sits on the "underground" sorting layer.
		if (isEnabled) {
			Utils.setSortingLayerFor3DObject(fogOfWarPlane, "fog");
		} else {
			Utils.setSortingLayerFor3DObject(fogOfWarPlane, "underground");
		}

		// SetPixel changes only the CPU copy; nothing shows until Apply uploads it.
		fogTexture.Apply();
	}

	private void fadeExploredCells() {
		for (int x = 0; x < fogTexture.width; x++) {
			for (int y = 0; y < fogTexture.height; y++) {
				// Equals is exact, so a visibleColor changed in the inspector after pixels were
				// set no longer matches.
				if (fogTexture.GetPixel(x, y).Equals(visibleColor)) {
					fogTexture.SetPixel(x, y, visitedColor);
				}
				else {
					fogTexture.SetPixel(x, y, unvisitedColor);
				}
			}
		}
	}

	public void updateVisibility(bool[] visible, List<LevelCell> map, bool darken)
	{
		int width = fogTexture.width;
		int height = fogTexture.height;

		// Use y offset outer to avoid multiplications.
		for (int y = 1; y < height - 1; ++y)
		{
			// Rows in visible and map are width-1 long; with width 11, y = 2 starts at idx 20 and
			// the first ++idx makes it 21.
			int idx = (width - 1) * y;
			// Iterate x across the map array.
			for (int x = 1; x < width - 1; ++x)
			{
				// Increment idx to include the x dimension once for both x and y.
				++idx;
				// Do this above all else, so that we can continue without worries.
				Color wf = unvisitedColor;

				// Stops the whole update, leaving later pixels unchanged, but the texture is not
				// applied in that case.
				if (idx < 0 || idx >= visible.Length || idx >= map.Count) {
					return;
				}

				// This is because each tile is represented by 4 pixels, so we check eh validity of the 
				// quad before settling on a visiblity/visited state.
				if (visible[idx] &&
					visible[idx - (width - 1)] &&
					visible[idx - 1] &&
					visible [(idx - (width - 1)) - 1])
					{
						wf = visibleColor;
				}
				else if (map[idx].visited &&
						 map[idx - (width - 1)].visited &&
						 map[idx - 1].visited &&
						 map[(idx - (width - 1)) - 1].visited)
						 {
							// All four corner tiles must meet a state for it to win; visible beats
							// visited beats mapped, else unvisited.
							if (darken) {
								wf = visitedColor_dark;
							}
							else {
								wf = visitedColor;
							}
				}
				else if (map[idx].mapped &&
						 map[idx - (width - 1)].mapped &&
						 map[idx - 1].mapped &&
						 map[(idx - (width - 1)) - 1].mapped)
						 {
						wf = mappedColor;
				}

				fogTexture.SetPixel(x, y, wf);
			}
		}

		fogTexture.Apply ();
	}
    #endregion
}
