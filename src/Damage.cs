/// <summary>
/// A reference type on purpose: calcDamage and the attack debuffs fill in the caller's object.
/// </summary>
public class Damage
{
	public enum DamageType
	{
		Attack,
		Infection,
		Bleeding,
		Eat,
		TurnForm,
	}

	public float points;
	public bool critical;
	public DamageType type;

	public Damage(float points, bool critical, DamageType type)
	{
		this.points = points;
		this.critical = critical;
		this.type = type;
	}
}
