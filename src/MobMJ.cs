/*
 * Runs a boss that either fights normally or, once its quest starts, must be kept alive while it
 * summons fans in waves. Each doAction first prunes the fan id list. Then, only while the hero is
 * in sight, a shared turn counter paces fan waves and, in protection mode, a chance of an attack
 * buff on the hero. onQuestStarted switches into protection mode and resets the wave count, and
 * isProtectionComplete reports success after three waves once every tracked fan is gone.
 * onQuestComplete sets the submitted flag that canDropItem reads, and save and load must keep the
 * same field order.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

public class MobMJ : MobBoss
{
    private int turnCounter;
    private int wave;
    private bool isProtectionMode;
    private bool protectionQuestSumbmitted;

    private const int MaxWave = 3;
    private const int MaxFan = 4 ;
    private const int TurnsPerDesicion = 8;
    private List<string> fanIds = new List<string>();

    public override void CreateID()
    {
        base.CreateID();

        this.assignDialogue(1002);
        this.charHUD.showNamePanel();
    }

    protected override void Start()
    {
        base.Start();

        
    }

    protected override void Update()
    {
        base.Update();


    }

    /// <summary>
    /// In protection mode the boss dying means the quest failed, so it logs the failure and plays
    /// the game-over sound instead of the slant effect; base.die runs in both cases.
    /// </summary>
    public override void die(BaseObject killer)
    {
        if (this.isProtectionMode)
        {
            GLog.n(string.Format(ScriptLocalization.FailedToProtectMJ, Design.T(this.displayName)));
            SingletonMonoBehaviour<AudioManager>.Instance.StopBGM();
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("gameover2");
        }
        else
        {
            this.realBossSlantEffect();
        }
        
        base.die(killer);
        
    }

    /// <summary>
    /// Empty, so virtual calls skip the slant effect; it only plays through realBossSlantEffect,
    /// which calls the base version directly.
    /// </summary>
    protected override void basicBossSlantEffect()
    {
        
    }

    private void realBossSlantEffect()
    {
        base.basicBossSlantEffect();
    }

    protected override bool canDropItem()
    {
        // Loot is withheld only when both flags are set; a normal fight or an unfinished quest
        // still drops.
        return !(this.isProtectionMode && this.protectionQuestSumbmitted);
    }

    protected override void OnFirstTimeSeeHero()
    {
        base.OnFirstTimeSeeHero();
        SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("boss rocker");
    }

    public override bool isProtectionComplete()
    {
        return this.wave >= MaxWave && this.fanIds.Count == 0;
    }

    public override void onQuestStarted()
    {
        base.onQuestStarted();

        this.isProtectionMode = true;
        this.wave = 0;

        setBaseMaxHP(100);
        SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("boss rocker");
    }

    public override void onQuestComplete()
    {
        base.onQuestComplete();
        
        SingletonMonoBehaviour<AudioManager>.Instance.StopBGM();
        world.ui.bossSlainEffect();

        this.protectionQuestSumbmitted = true;
    }

    protected override void doAction()
    {
        base.doAction();
        this.updateFans();

        if (IsHeroInSight())
        {
            // Outside protection mode, falling below 80% HP while still interactable ends the
            // dialogue and moves the boss to the Hybrid camp; with MaxHP 500, any hp under 400
            // triggers it.
            if (this.canInteract()
                && !this.isProtectionMode
                && this.hp < this.MaxHP * 0.8f)
            {
                this.disableDialogue();
                this.setCamp(Camp.Hybrid);
            }

            var level = this.world.getLevel() as RogueLevel.RegularLevel;

            this.turnCounter++;
            // In protection mode, waves can start at turns 8, 16 and 24 if earlier fans are
            // cleared; a blocked turn waits for the next multiple of 8, and after wave 3 none
            // start.
            if (this.turnCounter % TurnsPerDesicion == 0 && this.fanIds.Count == 0 && this.wave < MaxWave)
            {
                this.wave++;

                var room = level.getRoomForPoint(level.cell2Point(this.pos));
                if (room != null &&  room is RogueLevel.BossExitRoom)
                {
                    // Three fans per wave in protection mode, one otherwise; the subtraction
                    // changes nothing here because the list was just checked to be empty.
                    var fanCount = this.isProtectionMode ? (MaxFan - 1) : 1;
                    fanCount -= this.fanIds.Count;

                    for (int i = 0; i < fanCount; i++)
                    {
                        // Up to 100 more random wall-side cells are tried to find a passable,
                        // unoccupied one; when the budget runs out the last candidate is used as
                        // is.
                        var limit = 100;
                        var targetPos = level.point2Cell(room.randomBesideWall());
                        while (limit-- > 0
                               && (!level.map[targetPos].passable || this.world.findInCell<BaseObject>(targetPos) != null))
                        {
                            targetPos = level.point2Cell(room.randomBesideWall());
                        }

                        var mob = this.world.createMob("Super Fans I", targetPos, true);
                        mob.state = MobAiState.Hunting;
                        mob.setEnemy(this, false);
                        mob.setViewDistance(ShadowCaster.MAX_DISTANCE);
                        mob.setCamp(Camp.Hybrid);
                        this.fanIds.Add(mob.ECSID);

                        GLog.i(string.Format(ScriptLocalization.SummonAFew, Design.T(this.displayName), Design.T(mob.displayName)));
                        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("zombie_rebirth" + RandomExt.IntRange(1, 2));
                    }
                }
            }

            // Every fifth in-sight turn there is a 50% chance the hero gets a 0.3 attack-rate buff
            // lasting 3000.
            if (this.isProtectionMode && this.turnCounter % 5 == 0)
            {
                if (RandomExt.Float() < 0.5f)
                {
                    var buff = this.world.getHero().addBuff(Buff.BuffType.Attack) as BuffAttack;
                    buff.deltaAttackRate = 0.3f;
                    buff.duration = 3000;
                    buff.apply();
                }
            }
        }
    }

    private void updateFans()
    {
        // Walks backwards so RemoveAt does not shift entries still to visit; only ids whose object
        // can no longer be found are dropped.
        for (int i = this.fanIds.Count - 1; i >= 0; i--)
        {
            var fan = ObjRef.FindObj<Mob>(this.fanIds[i]);
            if (fan == null)
            {
                this.fanIds.RemoveAt(i);
            }
        }
    }

    protected override bool aiHunting(bool enemyInFOV, bool justAlerted)
    {
        return base.aiHunting(enemyInFOV, justAlerted);
    }

    protected override void applyAttackDebuff(Character enemy, Damage damage)
    {
        base.applyAttackDebuff(enemy, damage);
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);

        writer.Write(this.turnCounter);
        writer.Write(this.fanIds);
        writer.Write(this.wave);

        writer.Write(this.isProtectionMode);
        writer.Write(this.protectionQuestSumbmitted);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);

        // Reads in the order save writes; the submitted flag exists only from data version 3, so
        // older saves keep false.
        this.turnCounter = reader.Read<int>();
        this.fanIds = reader.ReadList<string>();
        this.wave = reader.Read<int>();

        this.isProtectionMode = reader.Read<bool>();
        if (GameRunData.LoadingDataVer >= 3)
        {
            this.protectionQuestSumbmitted =reader.Read<bool>();
        }
    }
}
