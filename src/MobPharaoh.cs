/*
 * Runs a boss that comes back three times before dying for real and summons a mummy each time its
 * HP falls past a moving threshold. For its first three deaths, die only releases the cell and
 * waits timeToReborn; the next doAction sees the reborn flag, restores HP and reoccupies the cell.
 * While hunting, each threshold crossing lowers the threshold by the step for the current death
 * count and places a Super Mummy on a free neighbour cell. The Obsolete fields are only saved and
 * loaded.
 */
using System;
using I2.Loc;
using UnityEngine;

public class MobPharaoh : MobBoss
{
    public const int maxDieTimes = 3;
    public const int timeToReborn = 6000;

    private int dieTimes;
    private bool isInRebornState;

    [Obsolete("根据掉血百分比来召唤木乃伊")]
    private int myTurnsInHuntingState;
    
    [Obsolete("根据掉血百分比来召唤木乃伊")]
    private int mummyNumber;
    [Obsolete("根据掉血百分比来召唤木乃伊")]
    private const int MaxMummy = 3;
    [Obsolete("根据掉血百分比来召唤木乃伊")]
    private int nextTurnsToSpawn = 7;


    private float hpPercentageToSpawnMummy = 0.5f;

    /// <summary>
    /// Threshold step indexed by death count, 0 before any death up to 3 after the third; die also
    /// sets the starting threshold to 1 minus the step.
    /// </summary>
    private readonly float[] deltaHPPercentageToSpawn = new[] { 0.55f, 0.4f, 0.3f, 0.2f };
    
    protected override void OnFirstTimeSeeHero()
    {
        base.OnFirstTimeSeeHero();
        SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("boss pharaoh");
    }

    protected override void doAction()
    {
        // While waiting to be reborn, the only action is coming back, which uses the whole turn.
        if (!this.isInRebornState)
        {
            base.doAction();

            if (this.state == MobAiState.Hunting 
                &&  this.hp <= this.MaxHP * this.hpPercentageToSpawnMummy)
            {
                // Before any death the one spawn at 50% drops the threshold to -0.05. After the
                // first death it starts at 0.6: a spawn at 60% lowers it to 0.2, one at 20% to
                // -0.2, and no more follow.
                this.hpPercentageToSpawnMummy -= this.deltaHPPercentageToSpawn[this.dieTimes];
                
                // The threshold has already dropped, so if no neighbour cell is free that crossing
                // summons nothing.
                for (int i = 0; i < Level.NEIGHBOURS4.Length; i++)
                {
                    var cellOnSight = this.pos + Level.NEIGHBOURS4[i];
                    if (this.world.getLevel().isCellValid(cellOnSight)
                        && this.world.getLevel().map[cellOnSight].passable
                        && this.world.findInCell<BaseObject>(cellOnSight) == null
                       )
                    {
                        var mob = this.world.createMob("Super Mummy", cellOnSight);
                        mob.setCamp(Camp.Hybrid);
                        mob.state = MobAiState.Hunting;
                        GLog.i(string.Format(ScriptLocalization.SummonedA, Design.T(this.displayName), Design.T(mob.displayName)));
                        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("zombie_rebirth2");
                        break;
                    }
                }
            }
        }
        else
        {
            this.reborn();
            this.endMyTurn();
            GLog.i(string.Format(ScriptLocalization.MobReborn, Design.T(displayName)));
        }
    }

    public override void die(BaseObject killer)
    {
        this.dieTimes++;
        // Deaths 1 to 3 start a rebirth and the fourth goes to base.die, so dieTimes stays at most
        // 3 when used as an index.
        if (this.dieTimes <= maxDieTimes)
        {
            this.isInRebornState = true;
            this.world.createBlood(this.transform, this.bioType);
            spendTime(timeToReborn);
            endMyTurn();

            // Frees the cell while the body waits; reborn occupies it again.
            this.world.objectReleaseCell(this);
            this.hpPercentageToSpawnMummy = 1f - this.deltaHPPercentageToSpawn[this.dieTimes];
            
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("mob_die2");
        }
        else
        {
            base.die(killer);
        }
    }

    private void reborn()
    {
        this.isInRebornState = false;

        state = MobAiState.Hunting;

        // Adds 99999 times MaxHP so that any missing HP is covered.
        addHP(MaxHP * 99999);

        this.world.objectOccupyCell(this);
        
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("zombie_rebirth1");
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);

        writer.Write(this.dieTimes);
        writer.Write(this.isInRebornState);
        writer.Write(this.myTurnsInHuntingState);
        writer.Write(this.mummyNumber);
        writer.Write(this.hpPercentageToSpawnMummy);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);

        this.dieTimes = reader.Read<int>();
        this.isInRebornState = reader.Read<bool>();
        this.myTurnsInHuntingState = reader.Read<int>();
        this.mummyNumber = reader.Read<int>();
        // The threshold is stored only from data version 1; older saves keep the 0.5 default.
        if (GameRunData.LoadingDataVer >= 1)
        {
            this.hpPercentageToSpawnMummy = reader.Read<float>();
        }
    }
}
