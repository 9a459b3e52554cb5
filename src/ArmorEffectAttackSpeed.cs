/*
 * Holds an attack-speed rate change that applies only while MeetConditions() is true. The whole
 * value is randomized, described as a signed percentage and saved after the base data.
 */
using UnityEngine;
using DG.Tweening;

public class ArmorEffectAttackSpeed : ArmorEffect
{
    // 1.0f is attack speed for heros
    [Range(-3f, 3f)]
    [HeaderAttribute("Hero defalt: 1.0")]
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
        // Formats the raw field whether or not conditions are met, so zero prints "+0.0%" and 0.2
        // prints "+20.0%".
        string desc = Design.T("ATTACK SPEED") + " : " + deltaRate.ToString("+0.0%;-#.#%");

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
