/*
 * A bag-usable item that puts camouflage on the hero for duration. The camp is Zombie, or Human
 * when the item's name equals Design.HumanCamouflage, and smoke appears at the hero.
 */
using UnityEngine;

public class ZombieCamouflage : MiscItem, ICanUseFromBag
{
	public int duration = 10000;

    public ZombieCamouflage() { }

    public override  bool use(Actor src, Actor target, int num = 1)
    {
    	Camp camp = Camp.Zombie;
    	if (name == Design.HumanCamouflage) {
    		camp = Camp.Human;
    	}
    	// The hero is disguised whatever src and target were passed.
    	world.getHero().putOnCamouflage(camp, duration);
        world.effects.smoke(world.getHero().transform.position);
        // The base use always receives a count of 1.
        return base.use(src, target, 1);
    }
}
