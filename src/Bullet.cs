using UnityEngine;

/// <summary>
/// Projectile whose trail must draw on the same sorting layer as characters.
/// </summary>
public class Bullet : MonoBehaviour {
 
  public float flyingTime = 1.15f;

	// Use this for initialization
	void Awake () {
    // set sortingLayerName for trailrenderer
    TrailRenderer trailRenderer = GetComponent<TrailRenderer>();
    if (trailRenderer != null) {
      // Without this the trail renders on the default layer and may hide behind sprites.
      trailRenderer.sortingLayerName = "char";
    }
  }
	
	// Update is called once per frame
	void Update () {
	
	}
}
