/*
 * Serializable records that describe actors: a name, description and sprite path, then character
 * stats shared by mobs and pets, with extras only mobs or only pets carry. Character.initDesign
 * copies the stats only from a CharDesign, keeps defaults for a zero lvl, hp or viewDistance, and
 * loads the sprite from any design.
 */
using System;

[Serializable]
public class ActorDesign
{
	public string name = string.Empty;
	public string desc = string.Empty;
	public string sprite = string.Empty;
}

/// <summary>
/// Shared by mobs and pets. Zero speeds mean 1.0, a zero view distance the character default, and an
/// empty bioType Human.
/// </summary>
[Serializable]
public class CharDesign : ActorDesign
{
	public int lvl;
	public string nameType = string.Empty;
	public int hp;
	public int AC;
	public int attackBonus;
	public string ai = string.Empty;
	public int attackRange;
	public string bullet = string.Empty;
	public string bioType = string.Empty;
	public int viewDistance;
	/// <summary>
	/// initDesign takes any nonzero moveSpeed, even a negative one, but takes attackSpeed only when
	/// it is above zero.
	/// </summary>
	public float moveSpeed;
	public float attackSpeed;
	public bool flying;
}

[Serializable]
public class MobDesign : CharDesign
{
	public string camp = string.Empty;
	public string dropList = string.Empty;
	public string otherForm = string.Empty;
	public int gold;
	public int exp;
	public int HirePrice;
	public int Bounty;
}

[Serializable]
public class PetDesign : CharDesign
{
	public int duration;
}

[Serializable]
public class DestroyableObjDesign : ActorDesign
{
}

[Serializable]
public class ObjectDesc
{
	public string name;
	public int amount;

	public ObjectDesc()
	{
	}

	public ObjectDesc(string name, int amount)
	{
		this.name = name;
		this.amount = amount;
	}
}
