/*
 * A mob that heals the hero three times in all. Each turn the hero is within distance 2 and in the
 * same camp, it adds an HP buff worth 5% of the hero's max HP, until its count runs out.
 */
using UnityEngine;
using I2.Loc;

public class MobDoctor : Mob
{

	int hpBuffCount = 3;

	public MobDoctor() : base()
	{
	}

	public override bool doTurn()
	{
		Hero hero = World.instance.getHero();
		if (world.getLevel().distance(pos, hero.getPos()) <= 2 && hero.Camp == Camp)
		{
			// Post-decrement: counts 3, 2 and 1 pass, then 0 fails. The count keeps dropping below
			// zero on later near turns, but no more heals follow.
			if (hpBuffCount-- > 0)
			{
				var buff = hero.addBuff(Buff.BuffType.HP) as BuffHP;
				buff.deltaHP = 0.05f * hero.MaxHP;
				buff.apply();
				GLog.p(string.Format(ScriptLocalization.HealingBy, Design.T(hero.displayName), Design.T(displayName)));
			}
		}
		return base.doTurn();
	}

	public override void save(ES2Writer writer)
	{
		base.save(writer);
		writer.Write(hpBuffCount);
	}

	public override void load(ES2Reader reader)
	{
		base.load(reader);
		hpBuffCount = reader.Read<int>();
	}
}
