/*
 * A timed-buff effect that, when the chance roll passes, puts a speed buff on the struck
 * character. The buff lasts the effect's duration and uses speedRate as its speed-rate change.
 * speedRate is saved after chance and duration.
 */
using UnityEngine;

public class WeaponEffectSpeed : WeaponEffectBuff
{
    [SerializeField]
    protected float speedRate;
    public WeaponEffectSpeed() {}

    override protected bool OnAttackApply(Character src, Character dest,Damage damage) {
        if (base.OnAttackApply(src, dest, damage)) {
            BuffSpeed speedBuff = dest.addBuff(Buff.BuffType.Speed) as BuffSpeed;
            speedBuff.duration = duration;
            speedBuff.deltaSpeedRate = speedRate;
            speedBuff.apply();
            return true;
        }
        return false;
    }
    public override string getFullDesc() {
        // A positive rate reads "increase"; zero or negative reads "decrease". For example, -0.3
        // reads "decrease" with "-30%".
        string speedValue = speedRate > 0 ? Design.T("increase") : Design.T("decrease");
        return base.getFullDesc() + FormatDescText(string.Format(I2.Loc.ScriptLocalization.EffectSpeedDesc,speedValue,speedRate.ToString("+0.0%;-#.#%")));
    }

    public override void save(ES2Writer writer) {
        base.save(writer);
        writer.Write(speedRate);
    }
    public override void load(ES2Reader reader) {
        base.load(reader);
        speedRate = reader.Read<float>();
    }
}
