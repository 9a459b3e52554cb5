/*
 * Runs a two-phase boss. In the first phase it summons one owned turret a few turns after seeing
 * the hero, much like MobMechanic. Its first death is intercepted and leaves it off its cell for a
 * delay; its next action kills that turret and brings it back with a huge HP top-up and a new
 * look. In the second phase every action gives it a short attack-rate buff, and a second death is
 * a real one. The phase flags, the countdown and the turret ID are saved and loaded in matching
 * order.
 */
using UnityEngine;
using UnityEngine.UI;
using Ricimi;
using DG.Tweening;

public class MobMechanicX : MobBoss {
    private bool hasTurned;
    private bool isInRebornState;
    private const string TurretName = "Turret δ";
    public const int timeToReborn = 6000;
    private bool sawHero;

    private int roundToSpawnTurret = 1;
    /// <summary>
    /// ECS ID of the summoned turret, used to remove it on rebirth.
    /// </summary>
    private string turretId = "0";
	
    protected override void OnFirstTimeSeeHero() {
        base.OnFirstTimeSeeHero();
        sawHero = true;
        roundToSpawnTurret = RandomExt.IntRange(1, 3);
        AudioManager.Instance.PlayBGM("boss pharaoh");
    }

    protected override void doAction() {
        // While it waits to be reborn, the normal action is skipped entirely.
        if (!isInRebornState) {
            base.doAction();
            if (!hasTurned) {
                if (sawHero) {
                    if (roundToSpawnTurret > 0) {
                        roundToSpawnTurret--;
                        if (roundToSpawnTurret <= 0) {
                            spriteTransform.DOShakeScale(Design.CharActionAnimTime, 0.5f, 2, 30f);
                            Mob turretMob = world.createMob(TurretName, world.getLevel().findEmptyCellAround(pos), true);
                            turretMob.pet(this);
                            turretId = turretMob.ECSID;
                            turretMob.state = MobAiState.Hunting;
                            GLog.i(string.Format(I2.Loc.ScriptLocalization.SummonedA, Design.T(displayName), Design.T(turretMob.displayName)));
                            AudioManager.Instance.PlaySE("Squish_ZombieEmerge2");
                        }
                    }
                }
            } else {
                // The buff lasts one ROUND_TIME and is renewed on each action in the second phase.
                BuffAttack damagedStatus = addBuff(Buff.BuffType.Attack) as BuffAttack;
                damagedStatus.duration = Constants.ROUND_TIME;
                damagedStatus.deltaAttackRate = 0.2f;
                damagedStatus.apply();
            }
        } else {
            if (ObjRef.IsIdValid(turretId)) {
                MobTurret turretMob = ObjRef.FindObj<MobTurret>(turretId);
                if (turretMob != null) { //killDeadTurret
                    turretMob.die(null);
                }
            }
            reborn();
            endMyTurn();
            GLog.i(string.Format(I2.Loc.ScriptLocalization.MobReborn, Design.T(displayName)));
        }
    }
	
    public override void die(BaseObject killer) {
        if (!hasTurned) {
            hasTurned = true;
            isInRebornState = true;
            world.createBlood(transform, bioType);
            // Spending timeToReborn delays its next action; releasing its cell lets others step
            // there while it waits.
            spendTime(timeToReborn);
            endMyTurn();
            world.objectReleaseCell(this);
            string txt = I2.Loc.ScriptLocalization.ComeHereBabe;
            world.effects.speak(transform, txt, true, 2);
            AudioManager.Instance.PlaySE("mob_die2");
        } else {
            base.die(killer);
        }
    }

    private void reborn() {
        charSpriteRenderer.sprite = SpriteMgr.I.getSprite("Zombie/npc/monster_48");
        setHUDforHighBoss64();
        isInRebornState = false;
        state = MobAiState.Hunting;
        // Adds a large multiple of MaxHP to restore it after the fake death.
        addHP(MaxHP * 99999);
        // Takes its cell back, undoing the objectReleaseCell call in die.
        world.objectOccupyCell(this);
        AudioManager.Instance.PlaySE("zombie_rebirth1");
    }

    public override void save(ES2Writer writer) {
        base.save(writer);
        writer.Write(hasTurned);
        writer.Write(isInRebornState);
        writer.Write(roundToSpawnTurret);
        writer.Write(sawHero);
        writer.Write(turretId);
    }

    public override void load(ES2Reader reader) {
        base.load(reader);
        hasTurned = reader.Read<bool>();
        isInRebornState = reader.Read<bool>();
        roundToSpawnTurret = reader.Read<int>();
        sawHero = reader.Read<bool>();
        turretId = reader.Read<string>();
    }
}
