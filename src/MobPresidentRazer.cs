/*
 * Runs a boss that buffs itself on a timer, goes berserk at low HP, and may poison what it hits.
 * Below 20% HP each action reapplies a short attack buff and an AC loss. Otherwise a counter
 * grants a longer attack buff every fifth action, stronger on every tenth.
 */
using I2.Loc;
using UnityEngine;

public class MobPresidentRazer : MobBoss
{
    private int turnCounter;
    private const int TurnsPerDesicion = 5;
    protected override void Awake()
    {
        base.Awake();
        this.setHUDforHighBoss64();
    }

    protected override void OnFirstTimeSeeHero()
    {
        base.OnFirstTimeSeeHero();
        SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("boss president");
    }

    protected override void doAction()
    {
        base.doAction();

        // With MaxHP 500 this applies below 100 HP; the 1000-duration buffs are reapplied on every
        // action.
        if (this.hp < this.MaxHP * 0.2f)
        {
            var buffAttack = this.addBuff(Buff.BuffType.Attack) as BuffAttack;
            buffAttack.deltaAttackRate = 0.2f;
            buffAttack.duration = 1000;
            buffAttack.apply();
            
            var buffAC = this.addBuff(Buff.BuffType.AC) as BuffAC;
            buffAC.deltaAC = -3;
            buffAC.duration = 1000;
            buffAC.apply();
        }
        else
        {
            // The counter stops while below 20% HP; turns 5, 15 and 25 give 0.2, and turns 10 and
            // 20 give 0.4.
            this.turnCounter++;
            if (this.turnCounter % TurnsPerDesicion == 0)
            {
                var buffAttack = this.addBuff(Buff.BuffType.Attack) as BuffAttack;
                buffAttack.deltaAttackRate = this.turnCounter % 10 == 0
                    ? 0.4f
                    : 0.2f;
                buffAttack.duration = 5000;
                buffAttack.apply();
            }
        }
    }

    protected override void applyAttackDebuff(Character enemy, Damage damage)
    {
        base.applyAttackDebuff(enemy, damage);

        if (RandomExt.Float() < 0.15f)
        {
            var buffPoison = enemy.addBuff(Buff.BuffType.PoisonDebuff) as DebuffPoison;
            // On 15% of hits, poisons for 3% of the target's MaxHP over 5000, e.g. -6 for MaxHP
            // 200.
            buffPoison.deltaHP = -enemy.MaxHP * 0.03f;
            buffPoison.duration = 5000;
            buffPoison.apply();
            GLog.n(string.Format(ScriptLocalization.PoisonTarget, Design.T(this.displayName), Design.T(enemy.displayName)));
        }
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);

        writer.Write(this.turnCounter);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);

        this.turnCounter = reader.Read<int>();
    }
}
