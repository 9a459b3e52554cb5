/*
 * A boss that never dies as itself. Both death and dropping below half HP hand it over to its
 * other form through turnForm, with a sound, a log line and a form-change effect on the new mob.
 */
using UnityEngine;

public class MobDrZarl : MobBoss
{
	public MobDrZarl() : base()
	{
	}

	protected override void Start()
	{
		base.Start();
	}

	// Update is called once per frame
	protected override void Update()
	{
		base.Update();
	}

	public override void die(BaseObject killer)
	{
		// base.die is not called here, so the slain effect and normal death of MobBoss are
		// skipped.
		TurnToDrCarl();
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

		// Checked after every action, e.g. under 250 HP for 500 max HP.
		if(hp < MaxHP * 0.5f)
			TurnToDrCarl();

	}

	void TurnToDrCarl()
	{
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("zombie_rebirth" + RandomExt.IntRange(1, 2));
		GLog.w(string.Format(I2.Loc.ScriptLocalization.DrCarlTurnForm, Design.T(displayName), Design.T(otherFormName)));
		// The returned mob is the new form, so the effect plays on it rather than on this one.
		Mob drCarl = turnForm(false);
		world.effects.turnFormEffect(drCarl.transform);
	}

	public override void save(ES2Writer writer){
		base.save(writer);
	}

	public override void load(ES2Reader reader){
		base.load(reader);
	}
}
