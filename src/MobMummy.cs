/*
 * Each hit this mob lands heals a character named "Pharaoh" by the hit's damage points, but only
 * if that character exists and this mummy can see it.
 */
using I2.Loc;
using UnityEngine;

public class MobMummy : Mob
{
    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void applyAttackDebuff(Character enemy, Damage damage)
    {
        base.applyAttackDebuff(enemy, damage);
        var pharaoh = this.world.findCharByName("Pharaoh");
        if (pharaoh != null && this.IsCharInSight(pharaoh))
        {
            // A 12-point hit restores 12 HP to the Pharaoh.
            var healPoints = damage.points;
            pharaoh.addHP(healPoints);
            GLog.n(string.Format(ScriptLocalization.HealingBy, Design.T(pharaoh.displayName), Design.T(this.displayName)));
        }
    }


    public override void save(ES2Writer writer)
    {
        base.save(writer);

    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
    }
}
