/*
 * Describes an armor effect that adds a flat stealth bonus, reported as 0 when conditions fail. It
 * is randomized and rounded to an int, shown with a forced sign, and saved after the base data.
 */
using UnityEngine;

public class ArmorEffectStealth : ArmorEffect {
	[SerializeField]
	private int deltaStealth;

	public int DeltaStealth {
		get {
			return MeetConditions () ? deltaStealth : 0;
		}
	}

	public override void GenerateRandomizeValue(float variationPercentage) {
		base.GenerateRandomizeValue (variationPercentage);

		// Variation yields a float, and rounding keeps stealth whole: 3 varied to 3.4 becomes 3.
		deltaStealth = Mathf.RoundToInt(deltaStealth.variation (variationPercentage));
	}

	public override string GetFullDesc() {
		string desc = Design.T("Stealth") + " : " + deltaStealth.ToString("+0;-#");
		return base.GetFullDesc() + desc;
	}

	public override void save(ES2Writer writer) {
		base.save (writer);
		writer.Write (deltaStealth);
	}

	public override void load(ES2Reader reader) {
		base.load (reader);
		deltaStealth = reader.Read<int> ();
	}
}
