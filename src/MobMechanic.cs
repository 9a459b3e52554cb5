/*
 * Runs a mob that, a short while after first seeing the hero, summons one "Turret δ" next to
 * itself and becomes its owner through pet. The countdown and the seen flag are saved, so a reload
 * resumes the countdown.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MobMechanic : Mob {
    private bool sawHero;

    private int roundToSpawnTurret = 1;

    protected override void Start() {
        base.Start();
    }

    protected override void Update() {
        base.Update();
    }

    protected override void OnFirstTimeSeeHero() {
        base.OnFirstTimeSeeHero();
        sawHero = true;
        // Turns to wait before the turret appears, set from RandomExt.IntRange(1, 3).
        roundToSpawnTurret = RandomExt.IntRange(1, 3);
    }

    public override bool doTurn() {
        // The countdown runs before base.doTurn, whatever its result; once it reaches zero it
        // stays there, so only one turret is made.
        if (sawHero) {
            if (roundToSpawnTurret > 0) {
                roundToSpawnTurret--;
                if (roundToSpawnTurret <= 0) {
                    Mob turretMob = world.createMob("Turret δ", world.getLevel().findEmptyCellAround(pos), true);
                    turretMob.pet(this);
                    
                    spriteTransform.DOShakeScale(Design.CharActionAnimTime, 0.5f, 2, 30f);
                    AudioManager.Instance.PlaySE("Squish_ZombieEmerge2");
                }
            }
        }
        return base.doTurn();
    }

    public override void save(ES2Writer writer) {
        base.save(writer);
        writer.Write(sawHero);
        writer.Write(roundToSpawnTurret);
    }

    public override void load(ES2Reader reader) {
        base.load(reader);
        sawHero = reader.Read<bool>();
        roundToSpawnTurret = reader.Read<int>();
    }
}
