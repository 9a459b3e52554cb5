/*
 * Runs an imp whose hits on the hero depend on its camp. On the Player side it draws infection out
 * of the hero and, after absorbing enough, turns once into a stronger form chosen by tier. On any
 * other side it takes the hero's gold. initDesign scales its HP and attack with the current tier
 * and its AC with dungeon depth.
 */
using System;
using I2.Loc;
using UnityEngine;

public class MobImp : Mob {
    /// <summary>
    /// Absorbed infection total at which the one-time change fires.
    /// </summary>
    public const int pointsNeededToTransform = 16;

    public const float absorbRate = 5;

    public int pointsAbsorbed;

    public bool hasTransformed;

    /// <summary>
    /// Indexed by tier, with one row of candidate form names per tier.
    /// </summary>
    public string[][] charNamesToTransform = {
        new string[] { "MRα", "MRβ" },
        new string[] { "Fanz" },
        new string[] { "Mummy" },
        new string[] { "Clownz" },
        new string[] { "Zoldier" },
        new string[] { "Clone" },
    };

    protected override void Start() {
        base.Start();
    }

    public override bool initDesign(ActorDesign design) {
        bool success = base.initDesign(design);
        if (!success) { return success; }
        if (design is MobDesign) {
            MobDesign mobDesign = design as MobDesign;
            setBaseMaxHP(mobDesign.hp + 6 * Design.CurrentTire());
            hp = MaxHP;
            attackBonus = mobDesign.attackBonus + Design.CurrentTire();
            // Integer division: at depth 7, AC is 1 + 2 = 3.
            AC = 1 + world.Depth / 3;
        }
        return success;
    }

    protected override void applyAttackDebuff(Character enemy, Damage damage) {
        base.applyAttackDebuff(enemy, damage);
        if (!hasTransformed && enemy is Hero) {
            Hero hero = enemy as Hero;
            if (camp == Camp.Player) {
                float infectionBefore = hero.Infection();
                // Asks for a drop of damage.points times 5, but counts the real change, so a hero
                // with little infection left yields less; for example 2 damage asks for 10, and
                // two such full hits make 20, past the 16 needed.
                hero.changeInfection(-damage.points * absorbRate);
                float infectionAfter = hero.Infection();
                int inf = Mathf.RoundToInt(infectionBefore - infectionAfter);
                pointsAbsorbed += inf;
                GLog.i(string.Format(I2.Loc.ScriptLocalization.AbsorbedInfection, Design.T(displayName), inf));
                if (pointsAbsorbed >= pointsNeededToTransform) {
                    int tier = Design.CurrentTire();
                    // Tiers above the last row use the last row.
                    tier = Mathf.Clamp(tier, 0, charNamesToTransform.Length - 1);
                    // Random.Range with int bounds excludes the upper bound, so any name in the
                    // row can be picked.
                    string charName = charNamesToTransform[tier][UnityEngine.Random.Range(0, charNamesToTransform[tier].Length)];
                    Mob newForm = turnToForm(charName, false);
                    newForm.state = MobAiState.Hunting;
                    hasTransformed = true;
                    AudioManager.Instance.PlaySE("zombie_rebirth" + RandomExt.IntRange(1, 2));
                }
            } else {
                // Gold lost equals the damage points, rounded.
                int lostGold = Mathf.RoundToInt(damage.points);
                hero.spendGold(lostGold, false);
                GLog.i(string.Format(I2.Loc.ScriptLocalization.LostMoney, Design.T(hero.displayName), lostGold));
            }
        }
    }
}
