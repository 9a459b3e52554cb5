/*
 * Holds an armor-class bonus as a flat amount and as a percentage. Both are handed out only while
 * MeetConditions() is true and read as zero otherwise. Randomizing, describing, saving and loading
 * each run the base step first and then handle these fields.
 */
using UnityEngine;
using DG.Tweening;

public class ArmorEffectAC: ArmorEffect
{
    [SerializeField] int deltaAC;
    [Range(-2f, 2f)]
    [SerializeField] float deltaACPercentage;
    public int DeltaAC
    {
        get
        {
            return MeetConditions() ? deltaAC : 0;
        }
    }
    public float DeltaACPercentage {
        get
        {
            return MeetConditions() ? deltaACPercentage : 0f;
        }
    }

    public override void GenerateRandomizeValue(float variationPercentage)
    {
        base.GenerateRandomizeValue(variationPercentage);
        // Only the flat amount is varied. Mathf.RoundToInt rounds halves to even, so a varied 2.5
        // becomes 2.
        deltaAC = Mathf.RoundToInt(RandomExt.variation(deltaAC, variationPercentage));
    }

    public override string GetFullDesc()
    {
        string desc = Design.T("AC") + " : ";
        // Reads the raw fields, so the text appears even when conditions fail. A flat 3 prints
        // "+3" and hides any percentage.
        if (deltaAC != 0) {
            desc += deltaAC.ToString("+0;-#");
        } else if (deltaACPercentage != 0) {
            desc += deltaACPercentage.ToString("+0.0%;-#.#%");
        }

        return base.GetFullDesc() + desc ;
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);
        writer.Write(deltaAC);
        writer.Write(deltaACPercentage);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        deltaAC = reader.Read<int>();
        deltaACPercentage = reader.Read<float>();
    }
}
