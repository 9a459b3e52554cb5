/*
 * Writes a hit-point number into this object's Text component; Start and Update are empty.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class HPText : MonoBehaviour {
	void Start () {
	}

	void Update () {
	}

	public void updateText(int hp)
	{
		this.transform.GetComponent<Text> ().text = string.Empty+hp;
	}
}
