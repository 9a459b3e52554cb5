using UnityEngine;

public class BrainPowerup : PowerupItem {
	public int infection = 20;

	// Use this for initialization
	public BrainPowerup () {}

	// Use this for initialization
	protected override void Start () {
		base.Start();
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update();
	}

	/// <summary>
	/// Only heroes gain infection; any other character only sets off the sound.
	/// </summary>
	protected override void powerUpChar(Character ch){
		if (ch is Hero){
			(ch as Hero).changeInfection(infection);
		}
		Debug.Log("add ch rage");
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("pickup_item");
	}
}
