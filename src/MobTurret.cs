/*
 * A ranged mob that sides with the hero and copies its master's camp at the start of each turn. It
 * then applies an effect chosen by its exact name: one variant buffs a nearby master and another
 * weakens opposing mobs around it. Only three named variants may attack. The remainder of the turn
 * runs through the ranged-mob logic.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class MobTurret : RangedMob
{
    public MobTurret () {
    }
    protected override void Awake()
    {
        base.Awake ();
    }

    protected override void Start ()
    {
        base.Start ();

        // Takes the hero's camp at spawn so it is friendly before any master is read; doTurn later
        // overwrites it from the master.
        setCamp(world.getHero().Camp);

        // Default state to hunt...
        state = MobAiState.Hunting;
    }

    protected override void Update ()
    {
        base.Update ();
    }

    public override bool initDesign (ActorDesign design)
    {
        if (!base.initDesign (design))
            return false;

        if (design is MobDesign) {
        } 

        return true;
    }

    public override bool doTurn ()
    {
        // Turret doesn't have any ai. So assign master camp everytime.
        if (world && Master != null && Master.Ref() != null) {
            setCamp(Master.Ref().Camp);
        }

        if (name == "Turret α") {
            // If barye is close to the master, give master a buff
            if (Master.Ref() != null && world.getLevel().distance(pos, Master.Ref().getPos()) < 4) {
                BuffAttack buffAttack = Master.Ref().addBuff(Buff.BuffType.Attack) as BuffAttack;
                buffAttack.deltaAttackRate = 0.2f;
                buffAttack.apply();

                BuffSpeed buffSpeed = Master.Ref().addBuff(Buff.BuffType.Speed) as BuffSpeed;
                buffSpeed.deltaSpeedRate = 0.7f;
                buffSpeed.apply();
            }
        } else if (name == "Turret β") {
            // If barye is close to the enemy, give negative buff to them
            List<BaseObject> objList = world.findObjsInArea(pos, 4, Bomb.ExplodeShape.Square);
            foreach (BaseObject obj in objList) {
                if (obj is Mob && (obj as Mob).Camp != this.Camp) {
                    Mob targetMob = obj as Mob;
                    BuffSpeed buffSpeed = targetMob.addBuff(Buff.BuffType.Speed) as BuffSpeed;
                    buffSpeed.deltaSpeedRate = -0.5f;
                    buffSpeed.apply();

                    BuffAC buffAC = targetMob.addBuff(Buff.BuffType.AC) as BuffAC;
                    buffAC.deltaAC = -2;
                    buffAC.apply();
                }
            }
        } else if (name == "Turret γ") {
            // No effect when close to master or enemy...
        }

        return base.doTurn ();
    }

    protected override bool canAttack(Character enemy)
    {
        // Names must match exactly; α, β and every other name return false and never attack.
        if (name == "Turret γ" || name == "Turret δ" || name == "Turret θ") {
            return base.canAttack(enemy);
        } else {
            // No attack
            return false;
        }
    }
}
