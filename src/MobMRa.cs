/*
 * After the normal attack debuffs, stuns the target for 2000 with a chance that grows with the
 * mob's design level, unless it is already stunned.
 */
using I2.Loc;
using UnityEngine;

public class MobMRa : Mob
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

        // Chance is 0.85 × lvl / 25: level 10 gives 0.34, level 25 gives 0.85, and from level 30
        // up every hit stuns.
        if (RandomExt.Float() < 0.85f * (this.design as CharDesign).lvl / 25)
        {
            if (enemy.findBuff(Buff.BuffType.Stun) == null)
            {
                var buff = enemy.addBuff(Buff.BuffType.Stun);
                buff.duration = 2000;
                buff.apply();
            }
        }
    }
}
