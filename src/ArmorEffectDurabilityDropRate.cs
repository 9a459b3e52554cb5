/*
 * Holds a rate change for durability loss. It is returned only while MeetConditions() is true,
 * randomized as a whole and saved after the base data.
 */
using UnityEngine;
using I2.Loc;

public class ArmorEffectDurabilityDropRate : ArmorEffect
{
    [Range(-1f, 1f)]
    [HeaderAttribute("Hero defalt: 1.0f")]
    [SerializeField] float deltaRate;
    public float DeltaRate
    {
        get
        {
            return MeetConditions() ? deltaRate : 0f;
        }
    }

    public override void GenerateRandomizeValue(float variationPercentage)
    {
        base.GenerateRandomizeValue(variationPercentage);

        deltaRate = RandomExt.variation(deltaRate, variationPercentage);
    }

    public override string GetFullDesc()
    {
        // Only values above zero count as an increase, so zero gets the "decrease" wording. The
        // magnitude is shown as a whole percent, so -0.25 reads as a decrease of 25%.
        string desc = deltaRate > 0 ? Design.T("increase") : Design.T("decrease");
        desc = desc + ScriptLocalization.EffectChangeDurationRate + 
            " " + Mathf.Abs(deltaRate).ToString("P0");
        
        return base.GetFullDesc() + desc;
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);
        writer.Write(deltaRate);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        deltaRate = reader.Read<float>();
    }
}
