/*
 * Describes an armor effect that changes max HP by a flat amount and by a percentage, each
 * reported only while conditions hold. Equipping or removing it refreshes the character's HP bar.
 * Both values are randomized, with the flat one rounded back to an int, and they are saved as
 * float then int.
 */
using UnityEngine;

public class ArmorEffectMaxHP : ArmorEffect {
	[SerializeField, Range(-1f, 1f)]
	private float deltaMaxHPPercentage;

	[SerializeField]
	private int deltaMaxHP;

	public float DeltaMaxHPPercentage {
		get {
			return MeetConditions() ? deltaMaxHPPercentage : 0;
		}
	}

	public int DeltaMaxHP {
		get {
			return MeetConditions() ? deltaMaxHP : 0;
		}
	}

	protected override void OnEquip (Character src)
	{
		base.OnEquip (src);
		// Refreshes the HP bar after the base equip logic, so the bar reflects the new max HP.
		src.updateHPBar ();
	}

	protected override void OnTakeoff (Character src)
	{
		base.OnTakeoff (src);
		// Same refresh on removal, so the bar does not keep showing the boosted max.
		src.updateHPBar ();
	}

	public override void GenerateRandomizeValue(float variationPercentage) {
		base.GenerateRandomizeValue (variationPercentage);

		deltaMaxHPPercentage = deltaMaxHPPercentage.variation (variationPercentage);

		// The varied value is a float, and RoundToInt brings it back to a whole amount: 10 varied
		// to 10.6 becomes 11.
		deltaMaxHP = Mathf.RoundToInt(deltaMaxHP.variation (variationPercentage));
	}

	public override string GetFullDesc() {
		string desc = Design.T("MAX HP") + " : ";
		// The flat amount wins. The percentage is shown only when the flat value is 0, and nothing
		// follows the label when both are 0.
		if (this.deltaMaxHP != 0) {
			// "+0;-#" forces a sign: 25 gives "+25" and -25 gives "-25".
			desc += this.deltaMaxHP.ToString("+0;-#");
		} else if (this.deltaMaxHPPercentage != 0) {
			// 0.123 prints as "+12.3%"; negatives use the second section, which has no forced
			// decimal digit.
			desc += this.deltaMaxHPPercentage.ToString("+0.0%;-#.#%");
		}
		return base.GetFullDesc() + desc;
	}

	public override void save(ES2Writer writer) {
		base.save (writer);
		// Write order (float, then int) must match the read order in load.
		writer.Write (this.deltaMaxHPPercentage);
		writer.Write (this.deltaMaxHP);
	}

	public override void load(ES2Reader reader) {
		base.load (reader);
		this.deltaMaxHPPercentage = reader.Read<float> ();
		this.deltaMaxHP = reader.Read<int> ();
	}
}
