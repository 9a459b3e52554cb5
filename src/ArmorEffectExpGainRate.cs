/*
 * Holds an experience-gain rate change, returned only while MeetConditions() is true, randomized
 * as a whole and written after the base data.
 */
using UnityEngine;
using DG.Tweening;
using I2.Loc;

public class ArmorEffectExpGainRate : ArmorEffect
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
        string desc = deltaRate > 0 ? Design.T("increase") : Design.T("decrease");
        // The sign picks the increase or decrease word and Mathf.Abs keeps the number positive, so
        // -0.1 reads as a decrease of 10%. Zero reads as a decrease.
        desc = desc + ScriptLocalization.EffectExpGainRate + Mathf.Abs(deltaRate).ToString("P0");

        return base.GetFullDesc()  + desc;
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
