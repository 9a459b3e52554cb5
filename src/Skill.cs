using UnityEngine;

/// <summary>
/// An active skill of a character. Casting starts the cooldown; spent time counts it down.
/// </summary>
public class Skill
{
	public string skillName = string.Empty;
	public int castingTime = Design.TICK;
	public int cooldownTime;
	public int cooldownLeft;
	protected Character owner;

	public virtual void setup(Character c)
	{
		owner = c;
	}

	public bool isReady()
	{
		return cooldownLeft <= 0;
	}

	public void cooldown(int time)
	{
		cooldownLeft = Mathf.Max(0, cooldownLeft - time);
	}

	/// <summary>
	/// Does nothing while cooling down.
	/// </summary>
	public virtual void cast()
	{
		if (!isReady()) return;
		cooldownLeft = cooldownTime;
		onCast();
	}

	protected virtual void onCast()
	{
	}

	public virtual void save(ES2Writer writer)
	{
		writer.Write(cooldownLeft);
	}

	public virtual void load(ES2Reader reader)
	{
		cooldownLeft = reader.Read<int>();
	}
}

/// <summary>
/// A blast around centerPos: the world hurts the camp opposed to the hero's form and heals the other.
/// </summary>
public class SkillBloodlust : Skill
{
	public const int Range = 3;
	public int centerPos;

	public override void setup(Character c)
	{
		base.setup(c);
		skillName = "Bloodlust";
		castingTime = Design.TICK;
		cooldownTime = 30 * Design.TICK;
	}

	/// <summary>
	/// Damage grows with the hero's level: 6 at level 1.
	/// </summary>
	public int getDamage()
	{
		return 4 + 2 * (owner as Hero).getLevel();
	}

	protected override void onCast()
	{
		owner.getWorld().onExplosion(owner, centerPos, Range, Bomb.ExplodeShape.Square, getDamage(), Bomb.EffectType.Bloodlust);
	}
}
