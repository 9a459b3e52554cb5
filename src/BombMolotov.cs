/*
 * Trap bomb that runs the trap explosion and then leaves a "Beer Bottle" item in its cell. Each
 * caught character is set burning and slowed for the bomb's time.
 */
using UnityEngine;
/*
 * 虚弱爆弹，麻痹爆弹，等各种爆炸效果
 */
public class BombMolotov : BombTrap
{
    const float MinFireDPS = 0.03f;
    const float MaxFireDPS = 0.05f;
    const float speedRate = 0.3f;

    protected override void doExplosion(EffectType effectType)
    {
        base.doExplosion(effectType);
        world.createItemInCell("Beer Bottle", getPos());
    }

    protected override void addDebuffToChar(Character ch)
    {
        // Bosses get 20% of the fire value. For MaxHP 200 and a roll of 0.04, a normal character
        // gets deltaHP -8, and a boss gets -2 from round(1.6).
        float reduction = ch is MobBoss || ch is RangedMobBoss ? 0.8f : 0;
        var dot = ch.addBuff(Buff.BuffType.FireDebuff) as BuffHP;
        if (dot != null)
        {
            dot.duration = this.bombDesign.time;
            dot.deltaHP = -Mathf.RoundToInt(ch.MaxHP * RandomExt.Float(MinFireDPS, MaxFireDPS) * (1 - reduction));
            dot.apply();
        }
        //燃着时减速


        var MolotovSlow = ch.addBuff(Buff.BuffType.Speed) as BuffSpeed;
        if (MolotovSlow != null)
        {
            MolotovSlow.duration = this.bombDesign.time;
            MolotovSlow.deltaSpeedRate = -speedRate;
            MolotovSlow.apply();
        }
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("debuff");
    }    
}
