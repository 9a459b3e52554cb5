/*
 * Trap bomb whose debuff lowers each caught character's attack rate by 0.3 and speed rate by 0.5,
 * both for the bomb's time.
 */
using UnityEngine;
/*
 * 虚弱爆弹，麻痹爆弹，等各种爆炸效果
 */
public class BombGlue : BombTrap
{
    const float attackRate = -0.3f;
    const float speedRate = -0.5f;

    protected override void addDebuffToChar(Character ch)
    {
        var glueAttack = ch.addBuff(Buff.BuffType.Attack) as BuffAttack;
        if (glueAttack != null)
        {
            glueAttack.duration = bombDesign.time;
            glueAttack.deltaAttackRate = attackRate;
            glueAttack.apply();
        }

        var glueSpeed = ch.addBuff(Buff.BuffType.Speed) as BuffSpeed;
        if (glueSpeed != null)
        {
            glueSpeed.duration = bombDesign.time;
            glueSpeed.deltaSpeedRate = speedRate;
            glueSpeed.apply();
        }
        // Plays once per character, even if neither buff was created.
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("debuff");
    }
}
