/*
 * A weapon that shoots a bullet prefab, named in its RangedWeaponDesign, from its owner to a
 * target object. The bullet flies in a 0.2-second linear DOTween move, and the fire sound plays at
 * launch. On arrival the bullet is destroyed and the owner is told of the hit. initDesign must run
 * before fireBullet so the prefab and design exist.
 */
using UnityEngine;
using System.IO;
using DG.Tweening;

public class RangedWeapon : Weapon
{
	private GameObject bulletPrefab;
	private RangedWeaponDesign rangedWeaponDesign;

	/// <summary>
	/// Both ends of the flight are raised 0.16 units above the owner's and target's positions.
	/// </summary>
	private Vector3 upOffset = new Vector3(0, 0.16f, 0);

	public RangedWeapon () { }

	protected override void Start ()
	{
		base.Start ();
	}

	protected override void Update ()
	{
		base.Update ();
	}

	public int getRange() {
		return (itemDesign as RangedWeaponDesign).range;
	}


	public void fireBullet(BaseObject target) {
		Vector3 p0 = owner.transform.position + upOffset;
		Vector3 p1 = target.gameObject.transform.position + upOffset;
		// Turns the prefab's up axis to point along the flight line.
		Quaternion rotatoin = Quaternion.LookRotation (Vector3.forward, p1 - p0);
		GameObject bullet = Object.Instantiate (bulletPrefab, p0, rotatoin) as GameObject;
		// The owner hears of the hit only when the tween completes, not at launch.
		bullet.transform.DOMove (p1, 0.2f).SetEase (Ease.Linear).OnComplete (() => {
			onHitTarget (bullet, target);
		});
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySE (rangedWeaponDesign.fireSound);
	}

	public void onHitTarget(GameObject bullet, BaseObject target) {
		Object.Destroy (bullet);
		owner.onRangedWeaponHitTarget (this, target);
	}

	public override bool initDesign(ActorDesign design)
	{
		base.initDesign (design);

		rangedWeaponDesign = design as RangedWeaponDesign;
		bulletPrefab = Resources.Load("Prefabs/Bullets/" + rangedWeaponDesign.bullet) as GameObject;

		return true;
	}
}
