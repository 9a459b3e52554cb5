/*
 * Describes an armor effect that scales ranged damage by a signed rate, reported as 0 when
 * conditions fail. It is randomized, shown as a signed percentage, and saved and loaded after the
 * base effect's data.
 */
using UnityEngine;

public class ArmorEffectRangedDamage : ArmorEffect {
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
		// The sign comes from the format string, so 0.2 reads "+20.0%".
		string desc = Design.T("Ranged Damage") + " : " + deltaRate.ToString("+0.0%;-#.#%");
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
