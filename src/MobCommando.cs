/*
 * A ranged boss with two phases. Above 10% HP it keeps distance only above 30% HP, throws a
 * grenade at the hero on every tenth hunting turn, and, while in the boss exit room, summons up to
 * five soldiers at growing time intervals. At or below 10% HP it closes in as a suicide bomber. An
 * explosion timer fills with each tick or move, and at 5000 the boss swells, blasts a square of
 * range 2 and kills itself. The timers and counters are saved, with the spawn data gated by save
 * version.
 */
using UnityEngine;
using I2.Loc;
using DG.Tweening;

public class MobCommando : RangedMobBoss {

	#region Properties
	public const int explosionRange = 2;
	/// <summary>
	/// Multiplies the attack bonus for the self-explosion damage; 10 attack bonus gives 80 damage.
	/// </summary>
	public const float explosionDamageRate = 8f;
	public const int timeToExplode = 5000;


	#endregion

	int explosionTimer = 0;

	#region Spawn mob
	int turnCounter = 0;
	int nextTimeToSpawn = 0;
	int timeToSpawnSoldier = 0;
	int soldiersCount;
	const int totalSoldier = 5;
	#endregion

	#region
	string[] speakContents = { "Come on!", "Destroy!", "Perish!", "Together!", "Together!" };
	#endregion

	public MobCommando()
	{
	}

	protected override void Awake()
	{
		base.Awake();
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

		SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("boss commando");

        // The first soldier can come 5000 time units after first sight.
        timeToSpawnSoldier = 5000;
        nextTimeToSpawn = myTime + timeToSpawnSoldier;
	}

	protected override bool needToKeepDistance(Character enemy)
	{
		if (base.needToKeepDistance(enemy))
		{
			// Below 30% of max HP it stops backing away and lets the enemy close in.
			if (hp > MaxHP * 0.3f)
				return true;
			else
			{
				return false;
			}
		}

		return false;
	}

	void fireBomb(Character target)
	{
		// The grenade is created in the boss's own bag, then thrown from its cell at the target's
		// cell.
		Item bomb = world.createItemInCharBag("Grenade", this);
		bomb.throwMe(pos, target.getPos());
		setDirToCell(target.getPos());
	}

	Mob spawnMob(string mobName, int cell)
	{
		Mob m = world.createMob(mobName, cell);
		m.state = MobAiState.Hunting;
		m.setEnemy(this);
		m.setViewDistance(ShadowCaster.MAX_DISTANCE);
		m.setCamp(Camp.Hybrid);
		return m;
	}

	protected override bool aiHunting(bool enemyInFOV, bool justAlerted)
	{
		if (hp > MaxHP * 0.1f)
		{
			turnCounter++;

			// Counter values 9, 19, 29 and so on throw a grenade and end the turn. That path skips
			// base hunting and soldier spawns.
			if (turnCounter % 10 == 9)
			{
                fireBomb(world.getHero());
                spendTime(Design.TICK);
                endMyTurn();
			}
			else
			{
				if (soldiersCount < totalSoldier && myTime >= nextTimeToSpawn)
				{
					// Intervals grow by 2000 after each spawn: sight plus 5000, then plus 5000,
					// 7000, 9000 and 11000. The timer advances even when the boss is outside the
					// boss room and no soldier is made.
					nextTimeToSpawn = myTime + timeToSpawnSoldier;
                    timeToSpawnSoldier += 2000;

					RogueLevel.RegularLevel level = world.getLevel() as RogueLevel.RegularLevel;

					RogueLevel.Room r = level.getRoomForPoint(level.cell2Point(pos));

					if (r != null && r is RogueLevel.BossExitRoom)
					{
						int count = 1;
						for (int i = 0; i < count; i++)
						{
							int cell = Mob.getCellBesideWall(level, r);
							Mob mFan = spawnMob("Super Zoldier", cell);
							soldiersCount++;
							GLog.i(string.Format(ScriptLocalization.SummonAFew, Design.T(displayName), Design.T(mFan.displayName)));
							SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("zombie_rebirth" + RandomExt.IntRange(1, 2));
						}
					}

				}
				return base.aiHunting(enemyInFOV, justAlerted);
			}
		}
		else
		{
			// Range 2 matches the blast radius, so canAttack here means the enemy is within the
			// blast.
			attackRange = explosionRange;
			enemySeen = enemyInFOV;
			if (enemyInFOV)
				targetPos = enemy.getPos();
			if (attractiveTarget != null)
				targetPos = attractiveTarget.getPos();

			// In range, the boss waits a tick at a time, speaking, until the timer reaches 5000,
			// then explodes.
			if (enemyInFOV && canAttack(enemy))
			{
				if (explosionTimer >= timeToExplode)
				{
					selfExplode();
				}
				else
				{
                    explosionTimer += Design.TICK;

					speakBeforeExplode();
					spendTime(Design.TICK);
					endMyTurn();
				}
				return true;
			}

			if (targetPos != -1 && getCloser(targetPos))
			{
				// Movement also fills the timer, so the bomb goes off even while still chasing.
				explosionTimer += moveTime();

				if(explosionTimer >= timeToExplode)
				{
					selfExplode();
				}
				return true;
			}
			if(explosionTimer >= timeToExplode)
			{
				selfExplode();
			}
			else
			{
                explosionTimer += Design.TICK;

				speakBeforeExplode();
				spendTime(Design.TICK);
				endMyTurn();
			}
			return true;
		}
		return true;
	}

	void speakBeforeExplode()
	{
		world.effects.speak(transform, speakContents[RandomExt.Int(speakContents.Length)]);
	}

	void selfExplode()
	{
        // Finishes any running tween first so the scale-up starts from a settled transform.
        transform.DOComplete();
        // Damage and death are delayed until the 0.2 second scale-up completes.
        transform.DOScale(3, 0.2f).OnComplete(() => onExplosionComplete());

		SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("fireBall");
	}

	void onExplosionComplete()
	{
		// The blast uses the current attack bonus times 8, applied in a square of range 2 around
		// the boss's cell.
		world.onExplosion(this, pos, explosionRange, Bomb.ExplodeShape.Square, getAttackBonus() * explosionDamageRate, Bomb.EffectType.Explosion);
		endMyTurn();
		die(this);
	}

	public override void save(ES2Writer writer){
		base.save(writer);
		writer.Write(explosionTimer);
		writer.Write(turnCounter);
		writer.Write(nextTimeToSpawn);
		writer.Write(timeToSpawnSoldier);
		writer.Write(soldiersCount);
	}

	public override void load(ES2Reader reader){
		base.load(reader);
		explosionTimer = reader.Read<int>();
		// Saves below version 1 hold only the explosion timer; the spawn fields then keep their
		// defaults.
		if (GameRunData.LoadingDataVer >= 1)
		{
			turnCounter = reader.Read<int>();
			nextTimeToSpawn = reader.Read<int>();
			timeToSpawnSoldier = reader.Read<int>();
			soldiersCount = reader.Read<int>();
		}
	}
}
