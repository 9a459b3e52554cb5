/*
 * After the normal attack debuffs, lowers the target's AC by 1 with a chance of 0.85 × design
 * level / 25, e.g. 0.34 at level 10.
 */
using I2.Loc;
using UnityEngine;

public class MobMRb : Mob
{

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void applyAttackDebuff(Character enemy, Damage damage)
    {
        base.applyAttackDebuff(enemy, damage);

        if (RandomExt.Float() < 0.85f * (this.design as CharDesign).lvl / 25)
        {
            var buff = enemy.addBuff(Buff.BuffType.AC) as BuffAC;
            // No duration is set and there is no check for an existing AC buff.
            buff.deltaAC = -1;
            buff.apply();
        }
    }
}
