/*
 * Holds a change to view distance that counts only while MeetConditions() is true. Equipping or
 * removing the item calls World.instance.observe() after the base handling, so the world's
 * observation runs again at once. Randomization rounds the varied distance back to a whole number.
 */
using UnityEngine;
using DG.Tweening;

public class ArmorEffectCharViewDistance: ArmorEffect
{
    // Hero view distance is 3
    [HeaderAttribute("Hero default:3")]
    [SerializeField] int deltaDistance;
    public int DeltaDistance
    {
        get
        {
            return MeetConditions() ? deltaDistance : 0;
        }
    }

    protected override void OnEquip(Character owner)
    {
        base.OnEquip(owner);
        World.instance.observe();
    }

    protected override void OnTakeoff(Character owner)
    {
        base.OnTakeoff(owner);
        World.instance.observe();
    }

    public override void GenerateRandomizeValue(float variationPercentage)
    {
        base.GenerateRandomizeValue(variationPercentage);

        deltaDistance = Mathf.RoundToInt(RandomExt.variation(deltaDistance, variationPercentage));
    }

    public override string GetFullDesc()
    {
        // Uses the raw field, so -1 prints "-1" and 2 prints "+2".
        string desc = Design.T("View Distance") + " : " + deltaDistance.ToString("+0;-#");

        return base.GetFullDesc() + desc;
    }
    public override void save(ES2Writer writer)
    {
        base.save(writer);
        writer.Write(deltaDistance);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        deltaDistance = reader.Read<int>();
    }
}
