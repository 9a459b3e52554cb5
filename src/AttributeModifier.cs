/*
 * Base asset for attribute modifiers. By default it returns the attribute unchanged and ignores
 * modifyValue, and subclasses override Apply.
 */
using UnityEngine;

public class AttributeModifier : ScriptableObject {
	public virtual float Apply (float attribute, float modifyValue) {
		return attribute;
	}
}
