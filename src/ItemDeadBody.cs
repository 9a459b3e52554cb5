/*
 * A dead-body item. When thrown with interact set, it leaves the world's item list, spawns a mob
 * of its own name in the landing cell, consumes one from its stack and plays an emerge sound.
 */
using UnityEngine;

public class ItemDeadBody : MiscItem {


	public ItemDeadBody ()
	{
	}

    protected override void onThrowComplete(Actor who, bool interact){
        base.onThrowComplete(who, interact);

        if (interact) {
            world.removeItem(this);
            world.createMob(name, pos, true);
            use(who);
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("Squish_ZombieEmerge2");
        }
    }
}
