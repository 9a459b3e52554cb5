/*
 * Holds the inspector data for one buff: its type, its duration and two numeric parameters.
 * BuffCaster passes it to the buff it creates.
 */
using UnityEngine;

public class BuffDesc : MonoBehaviour {
	[SerializeField]
	public Buff.BuffType buffType;

	[SerializeField]
	public int duration;

	[SerializeField]
	public float param1;

	[SerializeField]
	public float param2;
}
