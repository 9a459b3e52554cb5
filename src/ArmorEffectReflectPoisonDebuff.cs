/*
 * Describes an armor effect tied to reflecting a poison debuff, carrying an HP rate and a
 * duration. Only the rate is gated by MeetConditions and only the rate is randomized; the duration
 * is always returned as authored. The description is a fixed localized line with no numbers, and
 * both values are saved after the base data.
 */
using UnityEngine;
using I2.Loc;

public class ArmorEffectReflectPoisonDebuff : ArmorEffect {
	[SerializeField]
	private float deltaHPRate;

	[SerializeField]
	private int duration;

	public float DeltaHPRate {
		get {
			return MeetConditions() ? deltaHPRate : 0;
		}
	}

	/// <summary>
	/// Unlike DeltaHPRate, this ignores MeetConditions and always returns the stored duration.
	/// </summary>
	public int Duration {
		get {
			return duration;
		}
	}

	public override void GenerateRandomizeValue(float variationPercentage) {
		base.GenerateRandomizeValue (variationPercentage);

		deltaHPRate = deltaHPRate.variation (variationPercentage);
	}

	public override string GetFullDesc() {
		// The text includes neither the rate nor the duration.
		return base.GetFullDesc() + FormatDescText(Design.T(ScriptLocalization.DebuffPoisonTarget));
	}

	public override void save(ES2Writer writer) {
		base.save (writer);
		// Rate then duration; load reads them back in the same order.
		writer.Write (deltaHPRate);
		writer.Write (duration);
	}

	public override void load(ES2Reader reader) {
		base.load (reader);
		deltaHPRate = reader.Read<float> ();
		duration= reader.Read<int> ();
	}
}
