/*
 * A timed-buff effect that, when the chance roll passes, adds an HP buff to the struck character.
 * The buff gets the effect's duration and bleedingPerSecond as its HP change, then is applied.
 * bleedingPerSecond is saved after chance and duration.
 */
using UnityEngine;
public class WeaponEffectBleeding : WeaponEffectBuff
{
    [SerializeField]
    protected float bleedingPerSecond;

    public WeaponEffectBleeding()
    {
    }

    override protected bool OnAttackApply(Character src, Character dest, Damage damage)
    {
        if (base.OnAttackApply(src, dest, damage))
        {
            // Duration and HP change are set before apply, so the buff starts with them.
            BuffHP buffHP = dest.addBuff(Buff.BuffType.HP) as BuffHP;
            buffHP.duration = duration;
            buffHP.deltaHP = bleedingPerSecond;
            buffHP.apply();
            return true;
        }

        return false;
    }
    public override string getFullDesc()
    {
        // The bleeding text is appended to the base text, which is empty.
        return base.getFullDesc() + FormatDescText(I2.Loc.ScriptLocalization.EffectBleedingDesc);
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);
        writer.Write(bleedingPerSecond);
    }
    public override void load(ES2Reader reader)
    {
        base.load(reader);
        bleedingPerSecond = reader.Read<float>();
    }
}
