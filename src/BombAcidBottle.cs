/*
 * Trap bomb whose debuff cuts each caught character's armor class by half for the bomb's time. For
 * example, armor class 14 gives a delta of -7.
 */
using UnityEngine;
/*
 * 虚弱爆弹，麻痹爆弹，等各种爆炸效果
 */
public class BombAcidBottle : BombTrap
{
    const float acRate = 0.5f;//50%护甲

    protected override void addDebuffToChar(Character ch)
    {
        var AcidBottle = ch.addBuff(Buff.BuffType.AC) as BuffAC;
        if (AcidBottle != null)
        {
            AcidBottle.duration= bombDesign.time;
            AcidBottle.deltaAC=-Mathf.RoundToInt(ch.getArmorClass() * acRate);
            AcidBottle.apply();
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("debuff");
        }
    }
}
