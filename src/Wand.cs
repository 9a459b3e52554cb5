/*
 * Abstract equipment that casts a bullet between cells. Ballistica.cast takes the source and
 * target cells plus the keep-flying, hit-character and hit-object flags, and its int result is
 * used as the destination cell for fireBullet. The bullet tweens there in 0.2 seconds. On arrival
 * the subclass's bulletHit acts on that cell, the bullet is destroyed and the owner is told the
 * cast is complete. Damage and the prefab come from initDesign, and only speed is added to save
 * and load.
 */
using System.IO;
using UnityEngine;
using DG.Tweening;

public abstract class Wand : Equipment
{
	protected float speed;
	protected DamageFormular damage;
	protected GameObject bulletPrefab;
    protected bool bulletKeepFlying;
    protected bool bulletHitChar;
    protected bool bulletHitObjs;

	protected abstract void bulletHit(int cell);
    private Vector3 upOffset = new Vector3(0, 0.16f, 0);

    protected Wand() { }

	protected override void Start()
	{
		base.Start();
	}

	public override bool initDesign(ActorDesign design)
	{
		// Returns false, leaving the wand fields unset, if the base init fails or the design is
		// not a WandDesign.
		if (base.initDesign(design))
		{
			if (!(design is WandDesign))
				return false;

			WandDesign wand = design as WandDesign;
			speed = wand.speed;
			// The design's damage text is parsed as a dice formula, for example "2d12 + 4".
			damage = new DamageFormular(wand.damage);
			bulletPrefab = Resources.Load("Prefabs/Bullets/" + wand.bullet) as GameObject;

			return true;
		}
		return false;
	}



    // to cell
    public virtual void cast(int fromCell,int toCell) {
        int bulletFlyingDistance = Ballistica.cast(fromCell,toCell ,-1,bulletKeepFlying,bulletHitChar ,bulletHitObjs);
        fireBullet(bulletFlyingDistance);
        // Every cast costs 2 durability, taken after the bullet is launched.
        decreaseDurability(2);
    }

    public bool canCast() {
        return true;
    }

	public  float getSpeed() {
		return speed;
	}

	public override void onThrowTo(Actor who, Actor target) {
		base.onThrowTo(who, target);
		
		// Throwing a wand at a merchant in the hero's camp recycles it into gold.
		if (target is MobMerchant &&
			(target as Mob).Camp == world.getHero().Camp) {
			world.recycleItemToGold(target as Character, this);
		}
	}

	public void fireBullet(int cell)
	{
		Vector3 p0 = owner.transform.position + upOffset;
		Vector3 p1 = World.TileToWorldPos (cell);
		Quaternion rotatoin = Quaternion.LookRotation (Vector3.forward, p1 - p0);
		// The bullet spawns at the owner's unraised position, while its rotation is computed from
		// the raised point.
		GameObject bullet = Object.Instantiate (bulletPrefab, owner.transform.position, rotatoin) as GameObject;
		bullet.transform.DOMove (p1, 0.2f).SetEase (Ease.Linear).OnComplete (() => {
			onBulletReachedTarget (bullet, cell);
		});
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE ((design as WandDesign).sound);
	}

    public virtual void onBulletReachedTarget(GameObject bullet, int cell) {
        // The subclass acts on the cell before the bullet is destroyed and the owner is notified.
        bulletHit(cell);
        Object.Destroy (bullet);
        owner.onCastComplete(this,cell);
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE ("hit_bullet");
	}

	public override void save (ES2Writer writer)
	{
		base.save (writer);
		// This float is written after the base data and must be read back in the same place by
		// load.
		writer.Write (speed);
	}

	public override void load (ES2Reader reader)
	{
		base.load (reader);
		speed = reader.Read<float>();
	}
}
