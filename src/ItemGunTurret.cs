/*
 * When thrown with interact set, the item consumes one turret, leaves the world's item list and
 * spawns a same-named turret mob in the landing cell as the thrower's pet.
 */
using UnityEngine;

public class ItemGunTurret : MiscItem {


	public ItemGunTurret ()
	{
	}

    protected override void onThrowComplete(Actor who, bool interact){
        base.onThrowComplete(who, interact);

        if (interact) {
            use(who);
            world.removeItem(this);
            var turret = world.createMob(name, pos, true);
            turret.pet(who as Character);
        }
    }
}
