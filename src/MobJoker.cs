/*
 * Runs a ranged boss that summons four "Super Clownz" into free cells around it inside the boss
 * exit room. This happens once, when it is hunting and below 30% of its maximum HP. Its hits have
 * a chance to weaken the target's AC and attack rate. The wave count and the IDs of the summoned
 * clowns are saved and loaded in the same order.
 */
using UnityEngine;
using System.Collections.Generic;

public class MobJoker : RangedMobBoss {
    private int wave;

    private List<string> clownIds = new List<string>();

    protected override void Start() {
        base.Start();
    }

    protected override void OnFirstTimeSeeHero() {
        base.OnFirstTimeSeeHero();
        AudioManager.Instance. PlayBGM("boss joker");
    }

    /// <summary>
    /// With one wave, the summon can happen at most once.
    /// </summary>
    private const int MaxWave = 1;

    protected override void doAction() {
        base.doAction();
        if (state == MobAiState.Hunting) {
            // With MaxHP 300, the summon triggers once hp is under 90.
            if (wave < MaxWave && hp < MaxHP * 0.3f) {
                // The wave is used up even when it is outside the boss exit room and nothing
                // spawns.
                wave++;
                int spawnNum = 4;
                RogueLevel.RegularLevel rLevel = world.getLevel() as RogueLevel.RegularLevel;
                RogueLevel.Room room = rLevel.getRoomForPoint(rLevel.cell2Point(pos));
                if (room != null && room is RogueLevel.BossExitRoom) {
                    spawnMobsBesideMe(rLevel, room, "Super Clownz", spawnNum);
                }
            }
        }
    }

    private void spawnMobsBesideMe(RogueLevel.RegularLevel level, RogueLevel.Room room, string mobName, int num) {
        for (int i = 0; i < num; i++) {
            // Each spawn takes the first of the eight neighbouring cells that is valid, passable
            // and empty, then stops scanning; a spawn with no such neighbour is skipped.
            for (int j = 0; j < Level.NEIGHBOURS8.Length; j++) {
                int newCell = pos + Level.NEIGHBOURS8[j];
                if (world.getLevel().isCellValid(newCell) && world.getLevel().map[newCell].passable && world.findInCell<BaseObject>(newCell) == null) {
                    Mob mob = world.createMob(mobName, newCell, true);
                    mob.setCamp(Camp.Hybrid);
                    mob.state = MobAiState.Hunting;
                    GLog.i(string.Format(I2.Loc.ScriptLocalization.SummonedA, Design.T(displayName), Design.T(mob.displayName)));
                    clownIds.Add(mob.ECSID);
                    AudioManager.Instance.PlaySE("zombie_rebirth2");
                    break;
                }
            }
        }
        // The summary line is logged even if fewer mobs, or none, were placed.
        GLog.i(string.Format(I2.Loc.ScriptLocalization.SummonAFew, Design.T(displayName), Design.T(mobName)));
    }

    protected override void applyAttackDebuff(Character enemy, Damage damage) {
        base.applyAttackDebuff(enemy, damage);
        // 15% of hits lower the target's AC by 1 and its attack rate by 0.3.
        if (RandomExt.Float() < 0.15f) {
            BuffAC debuffAC = enemy.addBuff(Buff.BuffType.AC) as BuffAC;
            debuffAC.deltaAC = -1;
            debuffAC.apply();

            BuffAttack debuffAttack = enemy.addBuff(Buff.BuffType.Attack) as BuffAttack;
            debuffAttack.deltaAttackRate = -0.3f;
            debuffAttack.apply();
        }
    }

    public override void save(ES2Writer writer) {
        base.save(writer);
        writer.Write(wave);
        writer.Write(clownIds);
    }

    public override void load(ES2Reader reader) {
        base.load(reader);
        wave = reader.Read<int>();
        clownIds = reader.ReadList<string>();
    }
}
