using UnityEngine;

/// <summary>
/// Holds a protected Value and has no behaviour of its own.
/// </summary>
public class BuffEffectValue : MonoBehaviour {

	protected float Value;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
