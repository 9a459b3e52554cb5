using UnityEngine;

/// <summary>
/// One pending order of the hero: what to do, at which cell, with which object.
/// </summary>
public class HeroAction : ScriptableObject
{
	public ActionType type;
	public BaseObject target;
	public int dst;
}
