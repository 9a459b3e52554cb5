/*
 * A mob that stays as spawned until it first sees the hero. After roundToTurn of its own turns, it
 * copies the hero's max HP, armor class and average clone damage, each reduced by getWeakenRate.
 * Subclasses can change the look through changeAppearance and the reduction through the rate.
 */
using UnityEngine;

public class MobClone : Mob
{
	protected bool sawHero = false;
	protected int roundToTurn = 1;

	public MobClone()
	{
	}

	protected override void OnFirstTimeSeeHero()
	{
		base.OnFirstTimeSeeHero();
		sawHero = true;
	}

	public override bool doTurn()
	{
		if (sawHero && roundToTurn > 0)
		{
			roundToTurn--;
			// With the default of 1, the copy happens on the first turn after sight, and only
			// once, because the counter is then 0.
			if (roundToTurn <= 0)
			{
				Hero hero = World.instance.getHero();
				changeAppearance();

				float nerfRate = getWeakenRate();
				// The default rate of 0.5 halves the stats: a hero base max HP of 100 gives the
				// clone 50, and HP is refilled to that.
				setBaseMaxHP(Mathf.RoundToInt(hero.getBaseMaxHP() * (1f - nerfRate)));
				hp = MaxHP;
				charHUD.updateHPBar(hp, MaxHP, hero.Camp, Camp, isAllyOfHero());
				AC = Mathf.RoundToInt(hero.getArmorClass() * (1f - nerfRate));
				attackBonus = Mathf.RoundToInt(hero.getCurrentAvarageDamageForClone() * (1f - nerfRate));
				SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("Squish_ZombieEmerge2");
			}
		}
		return base.doTurn();
	}

	/// <summary>
	/// Empty hook, run just before the stats are copied.
	/// </summary>
	protected virtual void changeAppearance()
	{
	}

	protected virtual float getWeakenRate()
	{
		return 0.5f;
	}

	public override void save(ES2Writer writer)
	{
		base.save(writer);
		writer.Write(sawHero);
		writer.Write(roundToTurn);
	}

	public override void load(ES2Reader reader)
	{
		base.load(reader);
		sawHero = reader.Read<bool>();
		roundToTurn = reader.Read<int>();
	}
}
