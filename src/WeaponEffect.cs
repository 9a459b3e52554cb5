/*
 * A component that, in Awake, subscribes to the OnAttack event of the Weapon on the same
 * GameObject. The base handler passes when one RandomExt.Float() draw is below chance, which the
 * inspector limits to 0..1. Subclasses apply their effect only when it passes. chance is the first
 * value every effect saves and loads.
 */
using UnityEngine;

public class WeaponEffect : MonoBehaviour, IComponentSaver
{
	[SerializeField]
	[Range(0, 1)]
	protected float chance;
	public WeaponEffect () {}

	protected virtual void Awake()
	{
		Weapon weapon = GetComponent<Weapon>();
		weapon.OnAttack += new Weapon.OnAttackDelegate(OnAttackApply);
	}

	protected virtual void Start()
	{

	}

	protected virtual void Update()
	{
	}

	//debuff below
	protected virtual bool OnAttackApply(Character src, Character dest, Damage damage) {
		return RandomExt.Float() < chance;
	}

	public virtual string getFullDesc() {
		return string.Empty;
	}

	protected virtual string FormatDescText(string txt) {
		// Wraps the text in a green rich-text color tag.
		return  "<color=#35fd2f>" + txt + "</color>";
	}

	public virtual void save (ES2Writer writer)
	{
		writer.Write (chance);
	}
	
	public virtual void load (ES2Reader reader)
	{
		chance = reader.Read<float> ();
	}
}
