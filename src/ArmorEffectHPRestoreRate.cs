/*
 * Describes an armor effect that shifts the hero's HP restore rate by a signed delta, gated by
 * MeetConditions. It follows the same randomize, describe and save/load pattern as the other rate
 * effects. Its description uses one decimal place, because the rates are small.
 */
using UnityEngine;
using I2.Loc;

public class ArmorEffectHPRestoreRate : ArmorEffect {
	[Header("Hero defalt: 0.005")]
	[SerializeField, Range(-1f, 1f)]
	private float deltaRate;

	public float DeltaRate {
		get {
			return MeetConditions() ? deltaRate : 0;
		}
	}

	public override void GenerateRandomizeValue(float variationPercentage) {
		base.GenerateRandomizeValue (variationPercentage);
		deltaRate = deltaRate.variation (variationPercentage);
	}

	public override string GetFullDesc() {
		string desc = Design.T(deltaRate > 0 ? "increase" : "decrease");
		// P1 keeps small rates readable: 0.005 prints as 0.5 percent rather than rounding to 0.
		desc += ScriptLocalization.EffectHPRestoreRate + Mathf.Abs(deltaRate).ToString("P1");
		return base.GetFullDesc() + desc;
	}

	public override void save(ES2Writer writer) {
		base.save (writer);
		writer.Write (deltaRate);
	}

	public override void load(ES2Reader reader) {
		base.load (reader);
		deltaRate = reader.Read<float> ();
	}
}
