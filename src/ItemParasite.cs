/*
 * When thrown with interact set onto a character other than the thrower, the item deals attack
 * damage based on the thrower's max HP, then removes itself and consumes one from its stack. A
 * throw that lands on nobody leaves it lying on the ground.
 */
using UnityEngine;

public class ItemParasite : MiscItem {


	public ItemParasite ()
	{
	}

    protected override void onThrowComplete(Actor who, bool interact){
        base.onThrowComplete(who, interact);

        if (interact) {
            var target = world.findActor(pos);
            if (target != null && target is Character && target != who)
            {
                // Half the thrower's max HP, or 1% against bosses: a thrower with 80 max HP deals
                // 40 to a normal target and 0.8 to a boss.
                var percent = 0.5f;
                if (target is MobBoss || target is RangedMobBoss)
                {
                    percent = 0.01f;
                }

                (target as Character).damage(
                    new Damage((who as Character).MaxHP * percent, false, Damage.DamageType.Attack), who);
                world.removeItem(this);
                use(who);
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("hit_bullet");
            }
        }
    }
}
