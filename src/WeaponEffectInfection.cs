/*
 * An effect that changes the attacker's own infection when the attacker is a Hero and the chance
 * roll passes. The change is infectionChangePerDamage times the hit's damage points. For a
 * non-Hero attacker it returns false even after the roll.
 */
using UnityEngine;
public class WeaponEffectInfection : WeaponEffect
{
    [SerializeField]
    protected float infectionChangePerDamage;
    public WeaponEffectInfection()
    {
    }

    override protected bool OnAttackApply(Character src, Character dest, Damage damage)
    {
        if (base.OnAttackApply(src, dest, damage) && src is Hero)
        {
            // A rate of -0.01 on a 20-point hit changes infection by -0.2.
            float infectionChange = infectionChangePerDamage * damage.points;
            ((Hero)src).changeInfection(infectionChange);
            return true;
        }
        return false;
    }
    public override string getFullDesc()
    {
        return base.getFullDesc() 
            + FormatDescText(
                I2.Loc.ScriptLocalization.EffectInfectionDesc + " " + infectionChangePerDamage.ToString("+0.0%;-#.#%")
        );
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);
        writer.Write(infectionChangePerDamage);
    }
    public override void load(ES2Reader reader)
    {
        base.load(reader);
        infectionChangePerDamage = reader.Read<float>();
    }
}
