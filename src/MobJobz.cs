/*
 * Runs a boss with two ways to fight: a normal fight, and a protection quest in which it must
 * survive five waves of robot fans. doAction prunes dead fans and then, while the hero is in
 * sight, counts turns and summons a wave every twelfth counted turn if no fan is left. In
 * protection mode it also sometimes heals the hero. aiHunting makes it idle for the first eight
 * turns of each twelve-turn cycle. The protection flags decide what happens on death and whether
 * it drops items, and all counters and fan IDs are saved and loaded in matching order.
 */
using UnityEngine;
using Ricimi;
using System.Collections.Generic;
using GameSparks.Core;

public class MobJobz : MobBoss {
    private int turnCounter;
    private int wave;
    private bool isProtectionMode;
    private bool protectionQuestSumbmitted;
    /// <summary>
    /// IDs of summoned robots still alive, pruned on each action by updateFans.
    /// </summary>
    private List<string> fanIds = new List<string>();

    private const int MaxWave = 5;
    /// <summary>
    /// Length, in counted turns, of one summon-and-hunt cycle.
    /// </summary>
    private const int TurnsPerDesicion = 12;

    public override void CreateID() {
        base.CreateID();
        assignDialogue(1011);
        charHUD.showNamePanel ();
    }

    protected override void Start() {
        base.Start();
    }

    protected override void Update() {
        base.Update();
    }

    public override void die(BaseObject killer) {
        if (isProtectionMode) {
            GLog.n(string.Format(I2.Loc.ScriptLocalization.FailedToProtectMJ, Design.T(displayName)));
            AudioManager.Instance.StopBGM();
            AudioManager.Instance.PlaySE("gameover2");
        } else {
            // The real slain effect is shown only outside protection mode.
            realBossSlantEffect();
        }
        base.die(killer);
    }

    /// <summary>
    /// Overridden to do nothing, so calls through the virtual method are silent;
    /// realBossSlantEffect is the only way to reach the base effect.
    /// </summary>
    protected override void basicBossSlantEffect() {
    }

    private void realBossSlantEffect() {
        base.basicBossSlantEffect();
    }

    protected override bool canDropItem() {
        // Items are withheld only when it dies in protection mode after the quest was turned in.
        return !(isProtectionMode && protectionQuestSumbmitted);
    }

    protected override void OnFirstTimeSeeHero() {
        base.OnFirstTimeSeeHero();
        AudioManager.Instance.PlayBGM("boss joker");
    }

    public override bool isProtectionComplete() {
        // True only after the fifth wave has been summoned and every fan is gone.
        return wave >= MaxWave && fanIds.Count == 0;
    }

    public override void onQuestStarted() {
        base.onQuestStarted();
        isProtectionMode = true;
        wave = 0;
        // Sets its base maximum HP to 100 for the protection fight.
        setBaseMaxHP(100);

        AudioManager.Instance.PlayBGM("boss joker");
    }

    public override void onQuestComplete() {
        base.onQuestComplete();
        AudioManager.Instance.StopBGM();
        world.ui.bossSlainEffect();
        protectionQuestSumbmitted = true;
    }

    protected override void doAction() {
        base.doAction();
        updateFans();
        // Counting, summoning and healing happen only while the hero is in sight.
        if (IsHeroInSight()) {
            if (canInteract() &&
                !isProtectionMode && hp < MaxHP * 0.8f) {
                disableDialogue();
                setCamp(Camp.Hybrid);
            }
            RogueLevel.RegularLevel rLevel = world.getLevel() as RogueLevel.RegularLevel;
            turnCounter++;
            // Every twelfth counted turn; a wave is summoned only if all earlier fans are gone.
            if (turnCounter % TurnsPerDesicion == 0) {
                if (fanIds.Count == 0) {
                    if (wave < MaxWave) {
                        // The wave counts even when it is not standing in the boss exit room and
                        // nothing spawns.
                        wave++;
                        RogueLevel.Room room = rLevel.getRoomForPoint(rLevel.cell2Point(pos));
                        if (room != null && room is RogueLevel.BossExitRoom) {
                            // Protection mode spawns three robots per wave, a normal fight one.
                            int tryNum = isProtectionMode ? 3 : 1;
                            for (int i = 0; i < tryNum; i++) {
                                int tryCount = 0;
                                int spawnCell = rLevel.point2Cell(room.randomBesideWall(1));
                                // Rerolls up to 100 times for a passable, empty cell beside a
                                // wall; after that the last roll is used as it is.
                                while (tryCount < 100 && (!rLevel.map[spawnCell].passable || world.findInCell<BaseObject>(spawnCell))) {
                                    spawnCell = rLevel.point2Cell(room.randomBesideWall(1));
                                    tryCount++;
                                }
                                MobRobot fan = spawnRobot(spawnCell);
                                GLog.i(string.Format(I2.Loc.ScriptLocalization.SummonAFew, Design.T(displayName), Design.T(fan.displayName)));
                                AudioManager.Instance.PlaySE("powerup");
                            }
                        }
                    }
                }
            }

            // Every sixth counted turn in protection mode there is a half chance of an HP buff for
            // the hero; with hero MaxHP 150 the deltaHP is 3, for a duration of three ROUND_TIME.
            if (isProtectionMode && turnCounter % 6 == 0) {
                if (RandomExt.Float() < 0.5f) {
                    BuffHP buffHp = world.getHero().addBuff(Buff.BuffType.HP) as BuffHP;
                    buffHp.deltaHP = world.getHero().MaxHP * 0.02f;
                    buffHp.duration = (int)(Constants.ROUND_TIME * 3f);
                    buffHp.apply();
                    GLog.n(string.Format(I2.Loc.ScriptLocalization.HealingBy, Design.T(world.getHero().displayName), Design.T(displayName)));
                }
            }
        }
    }

    private MobRobot spawnRobot(int cell) {
        var mob = World.instance.createMob("Robot", cell, false) as MobRobot;
        var hero = world.getHero();
        // The robot is armed and turned against the boss only when a hero exists; its ID is
        // tracked either way.
        if (hero != null) {
            var item = world.createItemInCell(LevelItemGenerator.dropChip(Design.CurrentTire()), mob.getPos(), 1);
            (item as Equipment).fix();
            if (mob.Activate(hero, item.GetComponent<ActivatorChip>(), 3)) {
                // On a successful activation the robot gets large HP and lifetime, loses its
                // owner, hunts, switches camp and targets this boss.
                mob.addHP(999999);
                mob.setLifeTime(99999999);
                mob.unPet();
                mob.state = MobAiState.Hunting;
                mob.setCamp(Camp.Hybrid);
                mob.setEnemy(this, false);
                mob.setViewDistance(ShadowCaster.MAX_DISTANCE);
            }
        }
        fanIds.Add(mob.ECSID);
        return mob;
    }

    private void updateFans() {
        for (int i = fanIds.Count - 1; i >= 0; i--) {
            if (ObjRef.FindObj<Mob>(fanIds[i]) == null) {
                fanIds.RemoveAt(i);
            }
        }
    }

    protected override bool aiHunting(bool enemyInFOV, bool justAlerted) {
        // Remainders 0 to 7 of the cycle just pass one round; only remainders 8 to 11 use the base
        // hunting logic.
        if (turnCounter % TurnsPerDesicion < 8) {
            spendTime(Constants.ROUND_TIME);
            endMyTurn();
            return true;
        } else {
            return base.aiHunting(enemyInFOV, justAlerted);
        }
    }

    protected override void applyAttackDebuff(Character enemy, Damage damage) {
        base.applyAttackDebuff(enemy, damage);
    }

    public override void save(ES2Writer writer) {
        base.save(writer);
        writer.Write(turnCounter);
        writer.Write(fanIds);
        writer.Write(wave);
        writer.Write(isProtectionMode);
        writer.Write(protectionQuestSumbmitted);
    }

    public override void load(ES2Reader reader) {
        base.load(reader);
        turnCounter = reader.Read<int>();
        fanIds = reader.ReadList<string>();
        wave = reader.Read<int>();
        isProtectionMode = reader.Read<bool>();
        // Saves older than data version 3 lack this flag, so it keeps its default of false.
        if (GameRunData.LoadingDataVer >= 3) {
            protectionQuestSumbmitted = reader.Read<bool>();
        }
    }
}
