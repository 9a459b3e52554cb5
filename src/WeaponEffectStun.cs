/// <summary>
/// A timed-buff effect that, when the chance roll passes, adds a stun buff with the effect's
/// duration to the struck character and applies it. It saves nothing beyond chance and duration.
/// </summary>
public class WeaponEffectStun : WeaponEffectBuff
{
	public WeaponEffectStun() {}
	override protected bool OnAttackApply(Character src, Character dest, Damage damage) {
        if (base.OnAttackApply(src, dest, damage))
        {
			BuffStun stunBuff = dest.addBuff(Buff.BuffType.Stun) as BuffStun;
			stunBuff.duration = duration;
            stunBuff.apply();
            return true;
        }
        return false;
    }

    public override string getFullDesc() {
        return base.getFullDesc() + FormatDescText(I2.Loc.ScriptLocalization.EffectStunDesc);
    }

}
