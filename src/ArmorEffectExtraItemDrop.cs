/*
 * Describes an armor effect that gives a chance of an extra item drop. The effect reports its
 * chance only while its conditions hold. The chance can be randomized, is shown as a whole percent
 * in the item description, and is saved and loaded after the base effect's data.
 */
using UnityEngine;
using I2.Loc;

public class ArmorEffectExtraItemDrop : ArmorEffect {
	[SerializeField, Range(0f, 1f)]
	private float chance;

	/// <summary>
	/// Returns 0 whenever MeetConditions() fails, so callers can read this value without checking
	/// the conditions themselves.
	/// </summary>
	public float Chance {
		get {
			return MeetConditions() ? chance : 0;
		}
	}

	public override void GenerateRandomizeValue(float variationPercentage) {
		base.GenerateRandomizeValue (variationPercentage);

		// Runs after the base randomization, and only this effect's own chance is varied here.
		chance = chance.variation(variationPercentage);
	}

	public override string GetFullDesc() {
		// P0 prints a whole percent, so a chance of 0.15 shows as 15. The localized template must
		// hold a {0} slot for it.
		string desc = string.Format(ScriptLocalization.EffectDropItemDesc, Mathf.Abs(chance).ToString("P0"));
		return base.GetFullDesc() + FormatDescText(desc);
	}

	public override void save(ES2Writer writer) {
		base.save (writer);
		// Must stay in step with load, written after the base data so the reader consumes fields
		// in the same order.
		writer.Write (chance);
	}

	public override void load(ES2Reader reader) {
		base.load (reader);
		chance = reader.Read<float> ();
	}
}
