/*
 * Holds a chance to drop extra cash, reported as zero unless MeetConditions() is true. The chance
 * is randomized as a whole, shown as a percentage and saved after the base data.
 */
using UnityEngine;
using I2.Loc;

public class ArmorEffectExtraGoldDrop : ArmorEffect
{
    // Drop more cash
    [Range(0f, 1f)]
    [SerializeField] float chance;
    public float Chance
    {
        get
        {
            return MeetConditions() ? chance : 0f;
        }
    }

    public override void GenerateRandomizeValue(float variationPercentage)
    {
        base.GenerateRandomizeValue(variationPercentage);

        chance = RandomExt.variation(chance, variationPercentage);
    }

    public override string GetFullDesc()
    {
        // Prints the raw chance rounded to a whole percent, e.g. 0.15 as 15%, ahead of the
        // localized drop text.
        string desc = Mathf.Abs(chance).ToString("P0") + ScriptLocalization.EffectDropCash;

        return base.GetFullDesc()  + desc;
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);
        writer.Write(chance);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        chance = reader.Read<float>();
    }
}
