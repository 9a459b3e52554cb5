/*
 * Abstract base for items that apply their effect to the target as a Character on use, and only
 * then run Item's own use with the same arguments.
 */
using UnityEngine;

public abstract class PowerupItem : Item
{
	protected abstract void powerUpChar(Character ch);

	protected PowerupItem(){}

	protected override void Start()
	{
		base.Start ();
	}

	protected override void Update()
	{
		base.Update ();
	}

    public override bool use(Actor src, Actor target, int num = 1) {
        powerUpChar(target as Character);
		return base.use(src,target,num);
	
    }
}
