/*
 * Wand whose ray applies a Freeze buff to the character it hits. Unlike ChaosRay and DeathRay, it
 * sets bulletKeepFlying to false.
 */
using UnityEngine;

//寒冰射线
public class IceRay : Wand
{
    protected override void Awake()
    {
        base.Awake();
        bulletKeepFlying = false;
        bulletHitChar = true;//射线碰到敌人
        bulletHitObjs = false;
    }

    protected override void bulletHit(int cell)
    {
        Actor a = world.findActor(cell);
        if (a != null && a is Character)
        {
            Character c = a as Character;
            var buff = c.addBuff(Buff.BuffType.Freeze);
            buff.apply();
        }
    }
}
