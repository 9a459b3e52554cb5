/*
 * Wand whose ray damages a character according to its missing health, and makes its owner take
 * half of that as damage.
 */
using UnityEngine;

//死亡射线
public class DeathRay : Wand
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
            var t = a as Character;
            // Damage is MaxHP minus twice the current HP, floored at 0. MaxHP 100 at HP 30 gives
            // 40, and the owner then takes round(40 * 0.5) = 20. At HP 60 the value is -20, so 0.
            var attackValue = t.MaxHP - t.HP - t.HP;
            if(attackValue<0)
            {
                attackValue = 0;
            }
            t.damage(new Damage(attackValue,false,Damage.DamageType.Attack), this);
            //施法者损人一半血量
            int selfValue = Mathf.RoundToInt(attackValue*0.5f);
            owner.damage(new Damage(selfValue, false, Damage.DamageType.Attack), this);
            GLog.i(string.Format(I2.Loc.ScriptLocalization.DeathRayDealsDamage,
                Design.T(displayName),
                Design.T(a.displayName),
                GLog.format(string.Empty + attackValue, GLog.TextStyle.Important),
                GLog.format(string.Empty + selfValue, GLog.TextStyle.Negetive),
                Design.T(owner.displayName)));
        }
    }
}
