/*
 * A powerup a Hero picks up by stepping on it. Using it changes the Hero's infection by the
 * design's effect value, shows a human-form effect and plays two sounds.
 */
using UnityEngine;

public class ToiletPowerup : PowerupItem
{
    public ToiletPowerup () { }

    protected override void Start () {
        base.Start ();
    }

    protected override void Update () {
        base.Update ();
    }

    public override void stepOnByChar(Character ch) {
        base.stepOnByChar(ch);

        if (ch is Hero) {
            // Other characters trigger only the base step handling.
            ch.pickUpPowerup(this);
        }

    }

    public override bool use(Actor src, Actor target, int num = 1) {
        // The item's amount replaces the caller's num.
        return base.use(src,target,amount);
    }

    protected override void powerUpChar(Character ch) {
       
        ((Hero)ch).changeInfection(((PowerupDesign) itemDesign).effect);
        world.effects.turnFormToHumanEffect (ch.transform);
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE ("serum");
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE ("human_relief");
    }
}
