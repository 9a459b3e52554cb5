/*
 * Describes an armor effect that changes strength by a flat amount and a percentage, each read as
 * 0 unless conditions hold. Randomization varies only the flat value and rounds it to an int. The
 * description prefers the flat value, and the two values are saved as int then float.
 */
using UnityEngine;

public class ArmorEffectMight : ArmorEffect {
	[SerializeField]
	private int deltaMight;

	[SerializeField, Range(-1f, 1f)]
	private float deltaMightPercentage;

	public int DeltaMight {
		get {
			return MeetConditions() ? deltaMight : 0;
		}
	}

	public float DeltaMightPercentage {
		get {
			return MeetConditions() ? deltaMightPercentage : 0;
		}
	}

	public override void GenerateRandomizeValue(float variationPercentage) {
		base.GenerateRandomizeValue (variationPercentage);

		// Only the flat value goes through variation; the percentage keeps its authored value.
		deltaMight = Mathf.RoundToInt(deltaMight.variation (variationPercentage));
	}

	public override string GetFullDesc() {
		string desc = Design.T("STR") + " : ";
		// Shows the flat change when non-zero, otherwise the percentage, otherwise only the label.
		if (this.deltaMight != 0) {
			desc += this.deltaMight.ToString("+0;-#");
		} else if (this.deltaMightPercentage != 0) {
			desc += this.deltaMightPercentage.ToString("+0.0%;-#.#%");
		}
		return base.GetFullDesc() + desc;
	}

	public override void save(ES2Writer writer) {
		base.save (writer);
		// Int then float, mirrored exactly in load.
		writer.Write (this.deltaMight);
		writer.Write (this.deltaMightPercentage);
	}

	public override void load(ES2Reader reader) {
		base.load (reader);
		this.deltaMight = reader.Read<int> ();
		this.deltaMightPercentage = reader.Read<float> ();
	}
}
