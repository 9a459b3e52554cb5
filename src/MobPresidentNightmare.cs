/*
 * Runs a ranged boss that, while the hero is in sight, summons four Unstable Clones every sixth
 * in-sight turn once earlier ones are gone, and consumes clones that reach it. doAction prunes the
 * clone id list first, then consumes adjacent clones, then checks the spawn timer. A clone
 * consumed this turn therefore still counts toward the list for that check. Each consumed clone
 * heals the boss and explodes for damage that grows by half for each later clone that turn.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

public class MobPresidentNightmare : RangedMobBoss
{
    /// <summary>
    /// Incremented per wave and only saved and loaded; nothing here caps it.
    /// </summary>
    private int wave;

    private int turnCounter;
    private const int TurnsPerDesicion = 6;
    private List<string> fanIds = new List<string>();

    protected override void Awake()
    {
        base.Awake();
        this.setHUDforHighBoss64();
    }

    protected override void OnFirstTimeSeeHero()
    {
        base.OnFirstTimeSeeHero();
        SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("boss president");
    }

    protected override void doAction()
    {
        base.doAction();
        
        this.updateFans();

        if (IsHeroInSight())
        {
            this.consumeUnstableClonesAround();
            
            var level = this.world.getLevel() as RogueLevel.RegularLevel;

            this.turnCounter++;
            // Every sixth in-sight turn with an empty list starts a wave, e.g. turns 6, 12 and 18
            // if each group is cleared in time.
            if (this.turnCounter % TurnsPerDesicion == 0 && this.fanIds.Count == 0)
            {
                this.wave++;

                var room = level.getRoomForPoint(level.cell2Point(this.pos));
                if (room != null &&  room is RogueLevel.BossExitRoom)
                {
                    var fanCount = 4;

                    for (int i = 0; i < fanCount; i++)
                    {
                        var limit = 100;
                        var targetPos = level.point2Cell(room.randomBesideWall());
                        while (limit-- > 0
                               && (!level.map[targetPos].passable || this.world.findInCell<BaseObject>(targetPos) != null))
                        {
                            targetPos = level.point2Cell(room.randomBesideWall());
                        }

                        var mob = this.world.createMob("Unstable Clone", targetPos, true);
                        mob.state = MobAiState.Hunting;
                        mob.setEnemy(this, true);
                        mob.setViewDistance(ShadowCaster.MAX_DISTANCE);
                        mob.setCamp(Camp.Hybrid);
                        this.fanIds.Add(mob.ECSID);

                        GLog.i(string.Format(ScriptLocalization.SummonAFew, Design.T(this.displayName), Design.T(mob.displayName)));
                        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("zombie_rebirth" + RandomExt.IntRange(1, 2));
                    }
                }
            }
        }
    }

    private void updateFans()
    {
        for (int i = this.fanIds.Count - 1; i >= 0; i--)
        {
            var fan = ObjRef.FindObj<Mob>(this.fanIds[i]);
            // Dead clones are dropped as well as missing ones, so a new wave can start once all
            // four are killed.
            if (fan == null || (fan != null && fan.isDead()))
            {
                this.fanIds.RemoveAt(i);
            }
        }
    }

    private void consumeUnstableClonesAround()
    {
        // With an attack bonus of 10, the first adjacent clone explodes for 50, the second for 75
        // and the third for 112.5; each also heals the boss by 5% of MaxHP, rounded, e.g. 30 for
        // MaxHP 600.
        var baseDamage = this.getAttackBonus() * 5f;

        for (int i = this.fanIds.Count - 1; i >= 0; i--)
        {
            var fan = ObjRef.FindObj<MobUnstableClone>(this.fanIds[i]);
            // Entries the typed lookup does not find are skipped here and left for updateFans.
            if (fan != null)
            {
                if (this.world.getLevel().distance(fan.getPos(), this.pos) <= 1)
                {
                    var healHP = Mathf.RoundToInt(this.MaxHP * 0.05f);
                    GLog.w(string.Format(ScriptLocalization.PresidentConsumeClone, Design.T(this.displayName), Design.T(fan.displayName), healHP));
                    this.addHP(healHP);
                    fan.selfExplode(baseDamage);

                    baseDamage *= 1.5f;
                }
            }
        }
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);
        writer.Write(this.fanIds);
        writer.Write(this.turnCounter);
        writer.Write(this.wave);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        this.fanIds = reader.ReadList<string>();
        this.turnCounter = reader.Read<int>();
        this.wave = reader.Read<int>();
    }
}
