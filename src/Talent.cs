using UnityEngine;

public enum TalentType
{
	ArmorDuration,
	WeaponDuration,
	EquipmentDuration,
	HumanInfection,
	HumanMight,
	HumanAccuracy,
	HumanCritical,
	HumanSpeed,
	HumanHPRestore,
	HumanAC,
	ZombieMight,
	ZombieAccuracy,
	ZombieCritical,
	ZombieSpeed,
	ZombieHPRestore,
	ZombieAC,
	ZombieHPGainByEat,
	ShopPrice,
	GoldDropAmount,
	GoldDropRate,
	ExpGainRate,
	RebornInitGold,
}

/// <summary>
/// One node of the talent tree. Apply changes an attribute by value, added (Delta) or as a fraction
/// of it (Rate), through the AttributeModifier classes.
/// </summary>
public class Talent : MonoBehaviour
{
	public enum ApplyMode
	{
		Delta,
		Rate,
	}

	public string talentName = string.Empty;
	public string description = string.Empty;
	public TalentType talentType;
	public int price;
	public float value;
	public ApplyMode mode;
	public bool initiallyActivated;
	public Talent[] neighbours = new Talent[0];

	AttributeModifier modifier;

	public TalentType type
	{
		get { return talentType; }
	}

	public float Apply(float attribute)
	{
		if (modifier == null)
		{
			if (mode == ApplyMode.Rate)
				modifier = ScriptableObject.CreateInstance<AttributeModifierByRate>();
			else
				modifier = ScriptableObject.CreateInstance<AttributeModifierByDelta>();
		}
		return modifier.Apply(attribute, value);
	}
}
