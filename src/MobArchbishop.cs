/*
 * A ranged boss that, while it sees the hero and stands in the boss exit room, summons one
 * Believer every fifth such turn, with at most eight tracked at once. Each Believer is given this
 * boss's ECSID. On its final death the Believer calls Restore10PercentHP and RemoveBeliever, which
 * frees a slot for a later summon. The turn counter and believer id list are saved after the base
 * data and loaded back in the same order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using I2.Loc;

public class MobArchbishop : RangedMobBoss
{
	int turnCounter;
	const int TurnsPerDesicion = 5;
	const int maxBelievers = 8;
	List<string> myBelieverIds = new List<string>();

	public MobArchbishop()
	{
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void OnFirstTimeSeeHero(){
		base.OnFirstTimeSeeHero();
		SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("boss joker");
	}

	protected override void Update()
	{
		base.Update();
	}

	protected override void doAction()
	{
		base.doAction();

		if (IsHeroInSight())
		{
			RogueLevel.RegularLevel level = world.getLevel() as RogueLevel.RegularLevel;

			// Counts only turns with the hero in sight, so summons fall on sighted turns 5, 10, 15
			// and so on.
			turnCounter++;

			if (turnCounter % TurnsPerDesicion == 0 && myBelieverIds.Count < maxBelievers)
			{
				RogueLevel.Room r = level.getRoomForPoint(level.cell2Point(pos));
				if (r != null && r is RogueLevel.BossExitRoom)
				{
					int count = 1;
					for (int i = 0; i < count; i++)
					{
						// Retries random wall-side cells up to MaxBuildPosTry times while the cell
						// is impassable or occupied. If every try fails, the last cell picked is
						// used anyway.
						int maxTry = 0;
						int cell = level.point2Cell(r.randomBesideWall());
						while ( maxTry < MaxBuildPosTry
							&& (!level.map[cell].passable || 
							world.findInCell<BaseObject>(cell) != null))
						{
							cell = level.point2Cell(r.randomBesideWall());
							maxTry++;
						}

						MobBeliever mBeliever = world.createMob("Believer", cell) as MobBeliever;
						// This id is how the believer finds this boss again when it finally dies.
						mBeliever.SetArchbishop(ECSID);
						mBeliever.state = MobAiState.Hunting;
						mBeliever.setEnemy(this);
						mBeliever.setViewDistance(ShadowCaster.MAX_DISTANCE);
						// Tracked so the cap of eight can be checked; RemoveBeliever is the only
						// shown path that shrinks the list.
						myBelieverIds.Add(mBeliever.ECSID);

						GLog.i(string.Format(ScriptLocalization.SummonAFew, Design.T(displayName), Design.T(mBeliever.displayName)));
						SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("human_relief");
					}
				}
			}
		}
	}

	public void Restore10PercentHP()
	{
		// A tenth of max HP per believer kill, e.g. 50 HP for a 500 max HP boss.
		addHP(MaxHP * 0.1f);
		string word = ScriptLocalization.DeadHaveValue;
		world.effects.speak(transform, word);
	}

	public void RemoveBeliever(string id)
	{
		myBelieverIds.Remove(id);
	}

	public override void save(ES2Writer writer){
		base.save(writer);
		writer.Write(turnCounter);
		writer.Write(myBelieverIds);
	}

	public override void load(ES2Reader reader){
		base.load(reader);
		turnCounter = reader.Read<int>();
		myBelieverIds = reader.ReadList<string>();
	}
}
