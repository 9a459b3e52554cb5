/*
 * Describes an armor effect that shifts the hero's infection rate by a signed delta, gated by
 * MeetConditions. The delta may range from -2 to 2. It is randomized after the base effect, saved
 * and loaded in a fixed order, and described as an increase or decrease with one decimal place.
 */
using UnityEngine;
using I2.Loc;

public class ArmorEffectInfectionRate : ArmorEffect {
	[Header("Hero defalt: 0.5")]
	[SerializeField, Range(-2f, 2f)]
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
		string desc = Design.T(deltaRate > 0 ? "increase" : "decrease");
		// Uses the absolute value, so -0.25 is described as "decrease" with 25.0 percent.
		desc += ScriptLocalization.EffectInfectionRate + Mathf.Abs(deltaRate).ToString("P1");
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
