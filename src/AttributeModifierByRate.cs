/*
 * Modifier asset that scales by 1 plus the value: 10 with 0.2 gives 12, and -1 gives 0.
 */
using UnityEngine;

[CreateAssetMenu(menuName="Attribute Modifier/By Rate")]
public class AttributeModifierByRate : AttributeModifier {
	public override float Apply (float attribute, float modifyValue) {
		return attribute * (1f + modifyValue);
	}
}
