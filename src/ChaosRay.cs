/*
 * Wand whose ray moves any character it hits into the Human camp instead of damaging it.
 */
using UnityEngine;

//魔改圣灵射线
public class ChaosRay : Wand
{
    protected override void Awake()
    {
        base.Awake();
        bulletKeepFlying = true;//点射线
        bulletHitChar = true;//射线碰到敌人
        bulletHitObjs = false;
    }

    protected override void bulletHit(int cell)
    {
        Actor a = world.findActor(cell);
        if (a && a is Character)
        {
            (a as Character).setCamp(Camp.Human);
        }
    }
}
