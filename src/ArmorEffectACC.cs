/*
 * Holds a hit bonus as a flat amount and as a percentage, returning either only while
 * MeetConditions() is true. Randomization varies the flat amount alone. Save and load handle the
 * base data first, then the flat amount, then the percentage.
 */
using UnityEngine;
using DG.Tweening;


public class ArmorEffectACC: ArmorEffect
{
    [SerializeField] int deltaACC;
    [Range(-1f, 1f)]
    [SerializeField] float deltaACCPercentage;
    public int DeltaACC
    {
        get
        {
            return MeetConditions() ? deltaACC : 0;
        }
    }

    public float DeltaACCPercentage 
    {
        get
        {
            return MeetConditions() ? deltaACCPercentage : 0;
        }
    }

    public override void GenerateRandomizeValue(float variationPercentage)
    {
        base.GenerateRandomizeValue(variationPercentage);

        // RoundToInt rounds halves to even, so a varied 4.5 becomes 4.
        deltaACC = Mathf.RoundToInt( RandomExt.variation(deltaACC, variationPercentage));
    }

    public override string GetFullDesc()
    {
        string desc = Design.T("HIT") + " : ";
        if (deltaACC != 0) {
            desc += deltaACC.ToString("+0;-#");
        } else if (deltaACCPercentage != 0) {
            // Reached only when the flat amount is zero: 0.125 prints "+12.5%" and -0.125 prints
            // "-12.5%".
            desc += deltaACCPercentage.ToString("+0.0%;-#.#%");
        }

        return base.GetFullDesc() + desc;
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);
        writer.Write(deltaACC);
        writer.Write(deltaACCPercentage);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        deltaACC = reader.Read<int>();
        deltaACCPercentage = reader.Read<float>();
    }
}
