/*
 * Runs a ranged mob whose attack debuff, after the base one, has an even chance to give the hit
 * enemy a speed buff with its default settings. Its other overrides only call their base versions.
 */
using Evlarix;

public class MobSpitfiresA : RangedMob
{
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    public override bool initDesign( ActorDesign design )
    {
        if ( !base.initDesign( design ) )
        {
            return false;
        }

        MobDesign m = design as MobDesign;

        if ( m == null )
        {

        }

        return true;
    }

    protected override void applyAttackDebuff(Character enemy, Damage damage)
    {
        base.applyAttackDebuff(enemy, damage);
        if (RandomExt.Float() < 0.5f)
        {
            var buff = enemy.addBuff(Buff.BuffType.Speed);
            buff.apply();
        }
    }
}
