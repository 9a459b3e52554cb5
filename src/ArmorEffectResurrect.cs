/*
 * Marks armor that allows resurrection when its conditions are met. It adds no stored values, so
 * it relies on the base save and load.
 */
using UnityEngine;
using I2.Loc;

public class ArmorEffectResurrect: ArmorEffect {
	public bool CanResurrect() {
		return MeetConditions ();
	}

	public override string GetFullDesc() {
		string desc = FormatDescText(ScriptLocalization.EffectResurrection);
		return base.GetFullDesc() + desc;
	}
}
