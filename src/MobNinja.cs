/*
 * Runs a boss that starts invisible and, while hunting, periodically splits off replicas next to
 * itself. Replicas are the same class with isReplicate set; they spawn no replicas of their own,
 * skip the boss music and raise ReplicateDie instead of the base boss death. The original
 * subscribes to that event to lower its live-replica count, which caps replicas at three.
 */
using I2.Loc;
using UnityEngine;

public class MobNinja : MobBoss
{
    public delegate void OnReplicateDieDelegate(BaseObject killer);

    private bool isShowed;
    private int myTurnsInHuntingState;
    /// <summary>
    /// Hunting turns needed before the next replica: 5 for the first, then 7 plus
    /// RandomExt.IntRange(0, 4).
    /// </summary>
    private int nextTurnsToSpawn = 5;

    public bool isReplicate;
    protected int myReplicateCount;
    private const int MaxReplicates = 3;

    public event OnReplicateDieDelegate ReplicateDie;

    protected override void Start()
    {
        base.Start();
        this.invisible();
    }

    public override void die(BaseObject killer)
    {
        // A replica's death only fires ReplicateDie, removes the actor and leaves blood, so
        // base.die never runs for it.
        if (this.isReplicate)
        {
            if (this.ReplicateDie != null)
            {
                this.ReplicateDie(killer);
            }

            this.actorDie();
            this.world.createBlood(this.transform, this.bioType);
        }
        else
        {
            base.die(killer);
        }
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void OnFirstTimeSeeHero()
    {
        if (this.isReplicate)
        {
            return;
        }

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

        if (!this.isReplicate
            && this.state == MobAiState.Hunting
            && this.myReplicateCount < MaxReplicates)
        {
            // Advances only while hunting below the cap, and resets on every spawn attempt, even
            // one that finds no free cell.
            this.myTurnsInHuntingState++;
            if (this.myTurnsInHuntingState % this.nextTurnsToSpawn == 0)
            {
                this.myTurnsInHuntingState = 0;
                this.nextTurnsToSpawn = 7 + RandomExt.IntRange(0, 4);
                this.spawnReplicate();
            }
        }
    }

    public void spawnReplicate()
    {
        // Checks the four neighbour cells in order and spawns into the first valid, passable,
        // empty one; if none qualifies, nothing spawns this time.
        for (int i = 0; i < Level.NEIGHBOURS4.Length; i++)
        {
            var cellOnSight = this.pos + Level.NEIGHBOURS4[i];
            if (this.world.getLevel().isCellValid(cellOnSight)
                && this.world.getLevel().map[cellOnSight].passable
                && this.world.findInCell<BaseObject>(cellOnSight) == null
               )
            {
                var ninja = this.world.createMob("Assassin", cellOnSight);
                this.world.effects.smoke(ninja.transform.position);
                (ninja as MobNinja).isReplicate = true;
                // The count rises at creation, and the handler below lowers it when that replica
                // dies, so killing replicas lets the original spawn more.
                this.myReplicateCount++;
                (ninja as MobNinja).ReplicateDie += delegate(BaseObject killer)
                {
                    this.myReplicateCount--;
                };
                //替身的血為本體血量百分之20
                ninja.setBaseMaxHP(Mathf.RoundToInt(this.MaxHP * 0.2f));

                ninja.state = MobAiState.Hunting;
                GLog.i(string.Format(ScriptLocalization.SummonAvatar, Design.T(displayName)));
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("Squish_ZombieEmerge2");
                break;
            }
        }
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);

        writer.Write(this.isShowed);
        writer.Write(this.myTurnsInHuntingState);
        writer.Write(this.isReplicate);
        writer.Write(this.myReplicateCount);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);

        this.isShowed = reader.Read<bool>();
        this.myTurnsInHuntingState = reader.Read<int>();
        this.isReplicate = reader.Read<bool>();
        this.myReplicateCount = reader.Read<int>();
    }
}
