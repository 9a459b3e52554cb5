/*
 * Describes an armor effect that changes the hero's gold gain rate by a signed delta, given only
 * while its conditions hold. The delta can be randomized, is saved after the base data, and is
 * described as an increase or decrease by its absolute percent.
 */
using UnityEngine;
using I2.Loc;

public class ArmorEffectGoldGainRate : ArmorEffect {
	[Header("Hero defalt: 1.0f")]
	[SerializeField, Range(-1f, 1f)]
	private float deltaRate;

	public float DeltaRate {
		get {
			return MeetConditions() ? deltaRate : 0;
		}
	}

	public override void GenerateRandomizeValue(float variationPercentage) {
		base.GenerateRandomizeValue (variationPercentage);

		deltaRate = deltaRate.variation(variationPercentage);
	}

	public override string GetFullDesc() {
		// The sign picks the wording, so a delta of exactly 0 reads as "decrease".
		string desc = Design.T(deltaRate > 0 ? "increase" : "decrease");
		// The absolute value keeps the sign out of the number: -0.2 becomes "decrease" plus the
		// label and 20 as a whole percent.
		desc += ScriptLocalization.EffectCashDropRate + Mathf.Abs(deltaRate).ToString("P0");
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
