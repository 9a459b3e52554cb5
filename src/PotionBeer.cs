/*
 * A potion that, when the hero owns it, also puts a "Beer Bottle" in the hero's bag after the
 * drink's effect is applied.
 */
using UnityEngine;

public class PotionBeer : Potion {


	public PotionBeer () {}

    public override bool use(Actor src, Actor target, int num = 1){
        var r = base.use(src, target);
        // Beers used by anyone other than the hero's own bag give no bottle.
        if (owner == world.getHero())
        {
            world.createItemInCharBag("Beer Bottle", world.getHero());
        }
        return r;
    }
}
