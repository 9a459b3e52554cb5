/*
 * Trap bomb whose debuff stuns each caught character for the bomb's time. The debuff sound plays
 * only when the stun buff is created.
 */
using UnityEngine;
/*
 * 虚弱爆弹，麻痹爆弹，等各种爆炸效果
 */
public class BombAnesthetic : BombTrap
{
    const float DPS = 10f;

    protected override void addDebuffToChar(Character ch)
    {

        var Anesthetic = ch.addBuff(Buff.BuffType.Stun) as BuffStun;
        if (Anesthetic != null)
        {
            Anesthetic.duration = bombDesign.time;
            Anesthetic.apply();
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("debuff");
        }
    }
}
