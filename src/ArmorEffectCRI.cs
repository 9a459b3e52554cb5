/*
 * Holds a critical bonus as a flat amount and as a percentage, exposed only while MeetConditions()
 * is true. Only the flat amount is randomized, and the description shows it in preference to the
 * percentage. Persistence writes the base data, then the flat amount, then the percentage.
 */
using UnityEngine;
using DG.Tweening;

public class ArmorEffectCRI: ArmorEffect
{
    [Range(-50f, 50f)]
    [HeaderAttribute("Hero max: 50")]
    [SerializeField] int deltaCRI;

    [Range(-1f, 1f)]
    [SerializeField] float deltaCRIPercentage;

    public int DeltaCRI
    {
        get
        {
            return MeetConditions() ? deltaCRI : 0;
        }
    }

    public float DeltaCRIPercentage 
    {
        get
        {
            return MeetConditions() ? deltaCRIPercentage : 0f;
        }
    }

    public override void GenerateRandomizeValue(float variationPercentage)
    {
        base.GenerateRandomizeValue(variationPercentage);
        deltaCRI = Mathf.RoundToInt(RandomExt.variation(deltaCRI, variationPercentage));
    }

    public override string GetFullDesc()
    {
        string desc = Design.T("CRI") + " : ";
        if (deltaCRI != 0) {
            desc += deltaCRI.ToString("+0;-#");
        } else if (deltaCRIPercentage != 0) {
            desc += deltaCRIPercentage.ToString("+0.0%;-#.#%");
        }

        return base.GetFullDesc() + desc;
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);
        writer.Write(deltaCRI);
        writer.Write(deltaCRIPercentage);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        deltaCRI = reader.Read<int>();
        // Load must read the two fields in the same order and types that save wrote them, or every
        // later value in the stream shifts.
        deltaCRIPercentage = reader.Read<float>();
    }
}
