using UnityEngine;
using System.Collections.Generic;

public class CharAttribute : MonoBehaviour
{
	private float value;

	private RangeValue range = new RangeValue();

	private List<CharAttributeModifier> modifiers = new List<CharAttributeModifier>();

	private CharAttributeModifier modifierIntegrator = new CharAttributeModifier();

	/// <summary>
	/// Modifiers are folded into one delta and rate and reset first, so each call starts from
	/// identity; the base value with them applied is clamped to the range.
	/// </summary>
	public float GetValue()
	{
		modifierIntegrator.Reset();
		modifierIntegrator.Integrate(modifiers);
		return this.range.Clamp(this.modifierIntegrator.Modify(this.value));
	}

    /// <summary>
    /// Only the base value and range are saved; modifiers are not.
    /// </summary>
    public virtual void save(ES2Writer writer)
    {
        writer.Write(this.value);
        this.range.save(writer);
    }

    public virtual void load(ES2Reader reader)
    {
		this.value = reader.Read<float>();
        range.load(reader);
    }

}
