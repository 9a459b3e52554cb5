/*
 * Cycles the camera through four orthographic sizes, keeps the choice in PlayerPrefs and
 * broadcasts the matching label through a static event.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraZoomLevel : MonoBehaviour
{
  public delegate void OnZoomChangeDelegate(string zoomlevel);
  public static event OnZoomChangeDelegate OnZoomChanged;

	/// <summary>
	/// Labels and sizes are both indexed by the ZoomLevel int value, so the enum and both arrays
	/// must stay in the same order.
	/// </summary>
	private string[] ZoomLevelNames = new string[] 
	{
		"50%",
		"100%",
		"200%",
    "400%",
	};
  public enum ZoomLevel {
		x0_point_5 = 0,
    x1=1,
    x2=2,
    x4=3,
  }
  public ZoomLevel zoomLevel = ZoomLevel.x1;

	private float[] zoomLevelOrthoSizes = new float[]
	{
		1.8f,
		2.3f,
		4.3f,
		7f,
	};

  void Awake() {
  }

	void Start ()
	{
    Debug.Log("screen height:" + Screen.height);
    LoadPref();
    UpdateCamera();
	}

	void Update()
	{
	}

  public void switchZoomLevel()
  {
    // Steps to the next level and wraps after x4, e.g. x2 (2) to x4 (3) to x0_point_5 (0).
    zoomLevel = (ZoomLevel)((int)(zoomLevel) + 1);
    if (zoomLevel > ZoomLevel.x4) {
      zoomLevel = ZoomLevel.x0_point_5;
    }
    UpdateCamera();
    SavePref();
  }
  void UpdateCamera()
  {
    this.GetComponent<Camera>().orthographicSize = zoomLevelOrthoSizes[(int)zoomLevel];
		if (OnZoomChanged != null) {
			CameraZoomLevel.OnZoomChanged(ZoomLevelNames[(int)zoomLevel]);
		}

    Camera.main.GetComponent<CameraFollowChar>().enabled = true;
  }

  public void LoadPref()
  {
    // A missing key falls back to 1, which is x1.
    zoomLevel = (ZoomLevel)PlayerPrefs.GetInt("zoom_level", 1);
  }

  public void SavePref()
  {
    PlayerPrefs.SetInt("zoom_level", (int)zoomLevel);
    PlayerPrefs.Save();
  }
}
