/*
 * An effect that, when the chance roll passes, heals the attacker by suckPercentagePerDamage times
 * the damage points of the hit.
 */
using UnityEngine;
public class WeaponEffectBloodSuck : WeaponEffect
{
    [SerializeField]
    protected float suckPercentagePerDamage;
    public WeaponEffectBloodSuck()
    {
    }

    override protected bool OnAttackApply(Character src, Character dest, Damage damage)
    {
        if (base.OnAttackApply(src, dest, damage))
        {
            // A ratio of 0.1 on a 30-point hit heals 3.
            float suckAmount = suckPercentagePerDamage * damage.points;
            src.addHP(suckAmount);
            return true;
        }
        return false;
    }
    public override string getFullDesc()
    {
        // The ratio is shown as a signed percent, so 0.1 reads "+10.0%".
        return base.getFullDesc() + FormatDescText(I2.Loc.ScriptLocalization.EffectBloodSuckDesc + suckPercentagePerDamage.ToString("+0.0%;-#.#%"));
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);
        // Written after chance, matching the read order in load.
        writer.Write(suckPercentagePerDamage);
    }
    public override void load(ES2Reader reader)
    {
        base.load(reader);
        suckPercentagePerDamage = reader.Read<float>();
    }
}
