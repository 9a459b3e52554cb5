/*
 * A wand whose bullets keep flying and hit characters only. Each non-hologram mob they hit gets a
 * same-named copy summoned in a free cell nearby, set to hunt and made into a hologram of the
 * original.
 */
using UnityEngine;
using ES2Types;

public class Hologram : Wand {

	// Use this for initialization
	public Hologram ()
	{}

    protected override void Awake(){
        base.Awake();

        bulletKeepFlying = true;
        bulletHitChar = true;
        bulletHitObjs = false;
    }

    protected override void bulletHit(int cell){
        Actor a = world.findActor(cell);
        // The IsHologram check stops holograms from producing further hologram copies.
        if (a && a is Mob && !(a as Character).IsHologram)
        {
            var posToSummon = world.getLevel().findEmptyCellAround(cell, null);
            Mob summoned = world.createMob(a.name, posToSummon, true);
            summoned.state = MobAiState.Hunting;
            summoned.makeHologramFrom(a as Character);
        }
    }
}
