/*
 * A ranged boss that only adds a boss music track on first sight of the hero.
 */
using UnityEngine;

public class MobDrCarl : RangedMobBoss
{
	public MobDrCarl()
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

	protected override void Update()
	{
		base.Update();
	}
}
