/*
 * A ranged boss that mirrors the hero's camp, aiming for the opposite one. On every fourth action,
 * if the hero carries the items tied to that target camp, it switches to it (at most four times)
 * and gains a short attack buff. Antiserum drives the human form and Brain the zombie form. Turn
 * counter, target camp and switch count are saved in that order.
 */
using UnityEngine;

public class MobDrCarl999 : RangedMobBoss
{
	int turnCounter = 0;
	const int TurnsToDecide = 4;

	Camp targetCamp;
	int campChangedNum;
	const int MaxCampChangeNum = 4;

	public MobDrCarl999() : base()
	{
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void OnFirstTimeSeeHero()
	{
		base.OnFirstTimeSeeHero();
		SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("boss ninja");
	}

	protected override void applyAttackDebuff(Character enemy, Damage damage)
	{
		base.applyAttackDebuff(enemy, damage);
	}

	protected override void doAction()
	{
		base.doAction();

		Camp heroCamp = world.getHero().Camp;
		// Reverse camp!
		if (heroCamp == Camp.Human)
		{
			targetCamp = Camp.Zombie;
		}
		else
		{
			targetCamp = Camp.Human;
		}

		turnCounter++;

		// After four switches, neither switches nor attack buffs happen again.
		if (campChangedNum < MaxCampChangeNum && turnCounter % TurnsToDecide == 0)
		{
			Item bItem = world.getHero().findItemInBag("Brain");
			int brainNum = (bItem == null ? 0 : bItem.Amount);
			Item aItem = world.getHero().findItemInBag("Antiserum");
			int antiserumNum = (aItem == null ? 0 : aItem.Amount);
			Item ssaItem = world.getHero().findItemInBag("Small Antiserum");
			// Small antiserum counts in threes: 2 gives 0 and 3 gives 1.
			int smallAntiserumNum = (ssaItem == null ? 0 : ssaItem.Amount / 3);

			// The human target needs any antiserum; the zombie target needs at least one brain.
			bool boosted = targetCamp == Camp.Human ? antiserumNum > 0 || smallAntiserumNum > 0 : brainNum > 0;

			if (boosted)
			{
				// Only a real camp change counts toward the four-switch limit.
				if (Camp != targetCamp)
				{
					TurnToTargetCamp();
					campChangedNum++;
				}

				// Applied on every boosted check, even when the camp did not change: +50% attack
				// for 4000.
				BuffAttack atkUp = addBuff(Buff.BuffType.Attack) as BuffAttack;
				atkUp.duration = 4000;
				atkUp.deltaAttackRate = 0.50f;
				atkUp.apply();
			}
		}
	}

	void TurnToTargetCamp()
	{
		// Each target camp has its own sprite.
		string spriteName = targetCamp == Camp.Human ? "monster_40" : "monster_41";
		charSpriteRenderer.sprite = SpriteMgr.I.getSprite("Zombie/npc/" + spriteName);
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("zombie_rebirth" + RandomExt.IntRange(1, 2));
		string campName = targetCamp == Camp.Human ? I2.Loc.ScriptLocalization.human : I2.Loc.ScriptLocalization.zombie;
		GLog.w(string.Format(I2.Loc.ScriptLocalization.DrCarlTurnForm, Design.T(displayName), campName));
		world.effects.turnFormEffect(transform);
		setCamp(targetCamp);
		// Refreshed after setCamp so the panel reflects the new camp relative to the hero.
		charHUD.updateNamePanel(displayName, world.getHero().Camp, Camp, false, isPassiveAI());
		string word = I2.Loc.ScriptLocalization.WonderfulFeeling;
		world.effects.speak(transform, word);
	}

	public override void save(ES2Writer writer)
	{
		base.save(writer);
		writer.Write(turnCounter);
		writer.Write(targetCamp);
		writer.Write(campChangedNum);
	}

	public override void load(ES2Reader reader)
	{
		base.load(reader);
		turnCounter = reader.Read<int>();
		targetCamp = reader.Read<Camp>();
		campChangedNum = reader.Read<int>();
	}
}
