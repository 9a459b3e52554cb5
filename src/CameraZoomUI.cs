/*
 * Mirrors each zoom label broadcast by CameraZoomLevel into a child Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraZoomUI : MonoBehaviour
{

  void Awake() {
    CameraZoomLevel.OnZoomChanged += updateText;
  }

  /// <summary>
  /// Keeps the static event from reaching this destroyed object.
  /// </summary>
  void OnDestroy() {
    CameraZoomLevel.OnZoomChanged -= updateText;
  }

  void updateText(string zoomLevelName) {
    this.GetComponentInChildren<Text>().text = zoomLevelName;
  }

  void Start ()
  {
  }

  void Update()
  {
  }
}
