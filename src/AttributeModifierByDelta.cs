/*
 * Modifier asset that adds the value directly: 10 with 5 gives 15.
 */
using UnityEngine;

[CreateAssetMenu(menuName="Attribute Modifier/By Delta")]
public class AttributeModifierByDelta : AttributeModifier {
	public override float Apply (float attribute, float modifyValue) {
		return attribute + modifyValue;
	}
}
