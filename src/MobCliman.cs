/*
 * A boss with two modes. In normal mode it fights, and once its HP falls below 80% it drops its
 * dialogue and becomes Hybrid. In protection mode, started by a quest, the hero must keep it alive
 * through four fan waves. Each action it first prunes dead fans. Then, while it sees the hero, it
 * counts turns and spawns a wave every eighth turn if no fans remain. In protection mode it
 * sometimes stuns all fans. The slain effect is suppressed in base.die and replayed by die only
 * when the death is not a failed protection.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;

public class MobCliman : MobBoss {

	int turnCounter = 0;
	int wave = 0;
	bool isProtectionMode = false;
	bool protectionQuestSumbmitted = false;
	const int MaxWave = 4;
	const int MaxFan = 4;
	const int TurnsPerDesicion = 8;

	List<string> fanIds = new List<string>();

	public MobCliman()
	{
	}

	public override void CreateID()
	{
		base.CreateID();

		assignDialogue(1010);
		charHUD.showNamePanel();
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();
	}

	public override void die(BaseObject killer)
	{
		// Dying while protected, before the quest is handed in, means the quest failed, so the slain
		// fanfare is swapped for a game-over sound.
		if (isProtectionMode && !protectionQuestSumbmitted)
		{
			GLog.n(string.Format(ScriptLocalization.FailedToProtectMJ, Design.T(displayName)));
			SingletonMonoBehaviour<AudioManager>.Instance.StopBGM();
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("gameover2");
		}
		else
		{
			realBossSlantEffect();
		}

		base.die(killer);
	}

	// No boss slain effect in this case
	protected override void basicBossSlantEffect()
	{
	}

	void realBossSlantEffect()
	{
		// Calls the MobBoss version directly, bypassing the empty override above.
		base.basicBossSlantEffect();
	}

	protected override bool canDropItem()
	{
		// Drops nothing only after the protection quest has been handed in.
		return !(isProtectionMode && protectionQuestSumbmitted);
	}

	protected override void OnFirstTimeSeeHero()
	{
		base.OnFirstTimeSeeHero();
		SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("boss pharaoh");
	}

	#region For protection quest

	public override bool isProtectionComplete()
	{
		// Complete means all four waves have been spawned and every fan from them is gone.
		return (wave >= MaxWave && fanIds.Count == 0);
	}

	public override void onQuestStarted()
	{
        base.onQuestStarted();
        isProtectionMode = true;
        wave = 0;
        // Max HP is fixed at 100 for the protection run.
        setBaseMaxHP(100);
        SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("boss pharaoh");
    }

	public override void onQuestComplete()
	{
		base.onQuestComplete();
		SingletonMonoBehaviour<AudioManager>.Instance.StopBGM();
		world.ui.bossSlainEffect();
        protectionQuestSumbmitted = true;
    }

	#endregion

    protected override void doAction()
	{
		base.doAction();
		// Pruned before the checks below, so fanIds.Count reflects only living fans.
		updateFans();

		if (IsHeroInSight())
		{
			// canInteract presumably still holds only before disableDialogue has run. Outside
			// protection mode, dropping under 80% HP (e.g. under 80 of 100) turns the boss Hybrid.
			if (canInteract() && !isProtectionMode && hp < MaxHP * 0.8f)
			{
				disableDialogue();
				setCamp(Camp.Hybrid);
			}

			RogueLevel.RegularLevel level = world.getLevel() as RogueLevel.RegularLevel;

			turnCounter++;

			// The wave number rises even when the boss is outside the boss exit room and nothing
			// spawns. The next wave needs the current fans cleared and a turn count that is a
			// multiple of 8.
			if (turnCounter % TurnsPerDesicion == 0 && fanIds.Count == 0 && wave < MaxWave)
			{
				wave++;

				RogueLevel.Room r = level.getRoomForPoint(level.cell2Point(pos));

				if (r != null && r is RogueLevel.BossExitRoom)
				{
					// Protection waves spawn three fans; normal ones spawn one.
					int count = (isProtectionMode ? 3 : 1);
					spawnMobs(level, r, "Super Fans II", count);
				}
			}

			// Every fifth sighted turn, there is a half chance to stun every living fan for 3000.
			if (isProtectionMode && turnCounter % 5 == 0)
			{
				if (RandomExt.Float() < 0.5f)
				{
					foreach (string fan in fanIds)
					{
						Mob m = ObjRef.FindObj<Mob>(fan);
						BuffStun stun = m.addBuff(Buff.BuffType.Stun) as BuffStun;
						stun.duration = 3000;
						stun.apply();
					}
				}
			}
		}
	}

	void spawnMobs(RogueLevel.RegularLevel level, RogueLevel.Room r, string mobName, int num)
	{
		for (int i = 0; i < num; i++)
		{
			int triedNum = 0;
			int cell = level.point2Cell(r.randomBesideWall());
			// Retries random wall-side cells up to MaxBuildPosTry times while the cell is blocked.
			// If every try fails, the last pick is used.
			while (triedNum < MaxBuildPosTry
				&& (!level.map[cell].passable ||
					world.findInCell<BaseObject>(cell) != null))
			{
				cell = level.point2Cell(r.randomBesideWall());
				triedNum++;
			}

			Mob mFan = world.createMob(mobName, cell);
			mFan.state = MobAiState.Hunting;
			mFan.setEnemy(this);
			mFan.setViewDistance(ShadowCaster.MAX_DISTANCE);
			mFan.setCamp(Camp.Hybrid);
			fanIds.Add(mFan.ECSID);

			GLog.i(string.Format(ScriptLocalization.SummonAFew, Design.T(displayName), Design.T(mFan.displayName)));
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("zombie_rebirth" + RandomExt.IntRange(1, 2));
		}
	}

	void updateFans()
	{
		// Walks backwards so RemoveAt does not shift entries that are still unvisited.
		for (int i = fanIds.Count - 1; i >= 0; --i)
		{
			if (ObjRef.FindObj<Mob>(fanIds[i]) == null)
			{
				fanIds.RemoveAt(i);
			}
		}
	}

	protected override bool aiHunting(bool enemyInFOV, bool justAlerted)
	{
		// With 8 turns per decision, remainders 0 to 4 just wait a tick, and only remainders 5 to
		// 7 run normal hunting.
		if (turnCounter % TurnsPerDesicion < TurnsPerDesicion - 3)		// Stay
		{
			spendTime(Design.TICK);
			endMyTurn();
			return true;
		}

		return base.aiHunting(enemyInFOV, justAlerted);
	}

	protected override void applyAttackDebuff(Character enemy, Damage damage)
	{
		base.applyAttackDebuff(enemy, damage);
	}

	public override void save(ES2Writer writer)
	{
		base.save(writer);
		writer.Write(turnCounter);
		writer.Write(fanIds);
		writer.Write(wave);
		writer.Write(isProtectionMode);
		writer.Write(protectionQuestSumbmitted);
	}

	public override void load(ES2Reader reader)
	{
		base.load(reader);
		turnCounter = reader.Read<int>();
		fanIds = reader.ReadList<string>();
		wave = reader.Read<int>();
		isProtectionMode = reader.Read<bool>();
		// Older saves lack this flag, so it keeps its default false.
		if (GameRunData.LoadingDataVer >= 3)
			protectionQuestSumbmitted = reader.Read<bool>();
	}
}
