/*
 * A boss that, once it has seen the hero, keeps one turret at a time alive beside it. While no
 * turret exists, a countdown ticks each turn. When the countdown reaches zero, a turret is
 * spawned, made this boss's pet, remembered by id, and the countdown resets to five. The countdown
 * and turret id are saved with the boss.
 */
using UnityEngine;
using DG.Tweening;

public class MobBossMechanic : MobBoss {

	bool sawHero = false;
	int roundToSpawnTurret = 1;
	string myTurretID = "0";

	const string TurretName = "Turret θ";

	public MobBossMechanic()
	{
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();
	}

	protected override void OnFirstTimeSeeHero()
	{
		base.OnFirstTimeSeeHero();
		sawHero = true;
		// The first turret comes one to three turns after first sight, depending on the roll.
		roundToSpawnTurret = RandomExt.IntRange(1, 3);
		SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("boss ninja");
	}

	public override bool doTurn()
	{
		if (sawHero)
		{
			// A turret that still exists pauses the countdown entirely.
			bool isTurretAlive = ObjRef.FindObj<Mob>(myTurretID) != null;
			if (!isTurretAlive)
			{
				if (roundToSpawnTurret > 0)
				{
					// Trace: starting at 2, one turn makes 1 and the next makes 0, which spawns a
					// turret and resets to 5. After that turret dies, the next one needs five
					// turret-less turns.
					roundToSpawnTurret--;
					if(roundToSpawnTurret <= 0)
					{
						roundToSpawnTurret = 5;
						Mob mob = world.createMob(TurretName, world.getLevel().findEmptyCellAround(pos));
						mob.pet(this);
						myTurretID = mob.ECSID;
						spriteTransform.DOShakeScale(Design.CharActionAnimTime, 0.5f, 2, 30f);
						SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("Squish_ZombieEmerge2");
					}
				}
			}
		}
		return base.doTurn();
	}

	public override void save(ES2Writer writer)
	{
		base.save(writer);
		writer.Write(sawHero);
		writer.Write(roundToSpawnTurret);
		writer.Write(myTurretID);
	}

	public override void load(ES2Reader reader)
	{
		base.load(reader);
		sawHero = reader.Read<bool>();
		roundToSpawnTurret = reader.Read<int>();
		myTurretID = reader.Read<string>();
	}
}
