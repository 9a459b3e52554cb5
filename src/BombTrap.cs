/*
 * Base for bombs whose explosion is handled here rather than by the world. It plays a visual in
 * each cell for the effect type, then rolls separate damage for each character in range, alerts
 * mobs, applies addDebuffToChar and deals the damage. Subclasses override addDebuffToChar to
 * replace the default bleed and stun.
 */
using UnityEngine;
/*
 * 虚弱爆弹，麻痹爆弹，等各种爆炸效果
 */
public class BombTrap : Bomb
{
    const float MinBleedingRate = 0.03f;
    const float MaxBleedingRate = 0.05f;

    protected override void doExplosion(EffectType effectType)
    {
        
        var cells = world.findCellsInArea(pos, (design as BombDesign).range, getShape());
        foreach (var c in cells)
        {
            // None, Bloodlust and CampExplosion show no effect on the cells.
            if (effectType == Bomb.EffectType.Explosion || effectType == Bomb.EffectType.HolyExplosion)
                world.effects.explosion(world.getLevel().map[c].transform.position);
            else if (effectType == Bomb.EffectType.Hit)
                world.effects.hit(world.getLevel().map[c].transform.position);
            else if (effectType == Bomb.EffectType.Fire)
                world.effects.fire(world.getLevel().map[c].transform.position);
            else if (effectType == Bomb.EffectType.Liquid)
                world.effects.liquidExplode(world.getLevel().map[c].transform.position);
        }
        var l = world.findObjsInArea(pos, (design as BombDesign).range, getShape());
        for (int i = l.Count - 1; i >= 0; --i)   // inverted iteration: this seems fancy but will be always safe w/o any iteration skipping
        {
            var o = l[i];
            // The bomb can appear in its own area, so it is skipped.
            if (o == this) continue;
            if (o is Character)
            {
                var actor = o as Character;
                // Damage is rolled per character, so each target can take a different amount.
                var damage = damageFormular.rollDamage();
                GLog.i(string.Format(I2.Loc.ScriptLocalization.CauseDamage, Design.T(displayName), Design.T(actor.displayName), damage));
                if (actor is Mob)
                    (actor as Mob).alertByAttack();
                // The debuff is applied before the damage is dealt.
                addDebuffToChar(actor);
                actor.damage(new Damage(damage, false, Damage.DamageType.Attack), this);
            }
        }
    }

    //裂伤爆弹，眩晕爆弹，凝固爆弹，酸液爆弹，火焰会在这里附加
    protected virtual void addDebuffToChar(Character ch)
    {
        var bleeding = ch.addBuff(Buff.BuffType.HP) as BuffHP;
        if (bleeding != null)
        {
            bleeding.duration = this.bombDesign.time;
            // With MaxHP 100 and a rate of 0.04, deltaHP is -4.
            bleeding.deltaHP = -Mathf.RoundToInt(ch.MaxHP * RandomExt.Float(MinBleedingRate, MaxBleedingRate));
            bleeding.apply();
        }

        var stun = ch.addBuff(Buff.BuffType.Stun) as BuffStun;
        if (stun != null)
        {
            // The stun lasts half the bomb's time, so 6000 gives 3000.
            stun.duration = Mathf.RoundToInt(this.bombDesign.time * 0.5f);
            stun.apply();
        }
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("debuff");
    }
}
