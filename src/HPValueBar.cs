/*
 * Value bar that can start hidden and reappears, together with its slot object, whenever damage is
 * reported through OnDamage after the base bar update.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class HPValueBar : ValueBar {

	public GameObject slotGO;

	//hide itself when waking up
	public bool hideWhenAwake = true;

	protected override void Awake()
	{
		base.Awake ();

		if (hideWhenAwake) {
			this.Hide ();
		}
	}

	protected override void OnDamage(float val, float maxVal)
	{
		base.OnDamage (val,maxVal);
		this.Show();
	}

	/// <summary>
	/// Checks activeInHierarchy before each SetActive, so objects already inactive in the hierarchy
	/// are left untouched.
	/// </summary>
	void Hide()
	{
		if (this.slotGO.activeInHierarchy) {
			this.slotGO.SetActive (false);
		}
		if (this.gameObject.activeInHierarchy) {
			this.gameObject.SetActive (false);
		}
	}

	void Show()
	{
		if (!this.slotGO.activeInHierarchy) {
			this.slotGO.SetActive (true);
		}
		if (!this.gameObject.activeInHierarchy) {
			this.gameObject.SetActive (true);
		}
	}

}
