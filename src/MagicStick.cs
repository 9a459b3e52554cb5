/*
 * A wand whose bullets stop at the first character they hit and apply one randomly chosen effect.
 * The effects are a fire debuff, a stun, a slow, an HP-draining buff, an HP-restoring buff or an
 * attack boost. HP amounts scale with the target's max HP. Each buff gets its values before apply
 * is called, so it starts with them.
 */
using UnityEngine;

public class MagicStick : Wand {


	public MagicStick ()
    {}


    protected override void Awake(){
        base.Awake();

        bulletKeepFlying = false;
        bulletHitChar = true;
        bulletHitObjs = false;
    }

    protected override void bulletHit(int cell){
        Actor a = world.findActor(cell);
        if (a != null && a is Character)
        {
            Character ch = a as Character;
            switch (RandomExt.IntRange(1, 6))
            {
                case 1:
                    DebuffFire buff = ch.addBuff(Buff.BuffType.FireDebuff) as DebuffFire;
                    buff.duration = 6000;
                    // The negative deltaHP drains HP: a target with 200 max HP and a roll of 0.03
                    // loses 6 per application of the buff.
                    buff.deltaHP = -Mathf.RoundToInt(ch.MaxHP * RandomExt.Float(0.02f, 0.04f));
                    buff.apply();
                    break;
                case 2:
                    Buff buffStun = ch.addBuff(Buff.BuffType.Stun);
                    (buffStun as BuffStun).duration = 5000;
                    buffStun.apply();
                    break;
                case 3:
                    BuffSpeed buffSpeed = ch.addBuff(Buff.BuffType.Speed) as BuffSpeed;
                    buffSpeed.duration = 5000;
                    // The negative rate slows the target.
                    buffSpeed.deltaSpeedRate = -0.5f;
                    buffSpeed.apply();
                    break;
                case 4:
                    BuffHP buff42 = ch.addBuff(Buff.BuffType.HP) as BuffHP;
                    // Only this case checks for a null buff before using it.
                    if (buff42 != null){
                        buff42.duration = 5000;
                        buff42.deltaHP = -Mathf.RoundToInt(ch.MaxHP *RandomExt.Float(0.03f, 0.06f));
                        buff42.apply();
                    }
                    break;
                case 5:
                    BuffHP buff51 = ch.addBuff(Buff.BuffType.HP) as BuffHP;
                    buff51.duration = 6000;
                    buff51.deltaHP = Mathf.RoundToInt(ch.MaxHP *RandomExt.Float(0.03f, 0.05f));
                    buff51.apply();
                    break;
                case 6:
                    BuffAttack buffAtk = ch.addBuff(Buff.BuffType.Attack) as BuffAttack;
                    // No duration is set here, unlike in the other cases.
                    buffAtk.deltaAttackRate = 0.2f;
                    buffAtk.apply();
                    break;
            }
        }
    }
}
