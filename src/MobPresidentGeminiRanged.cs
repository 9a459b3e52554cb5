/*
 * Runs the ranged half of the twin boss, linked to MobPresidentGeminiMelee by ECSID. Its die
 * mirrors the melee twin: death is final only when that twin is missing or dead, and otherwise it
 * fakes death. resurrect, called by the melee twin, brings it back at a shrinking share of MaxHP.
 * While both live, its hits may give the melee twin a healing buff.
 */
using I2.Loc;
using UnityEngine;

public class MobPresidentGeminiRanged : RangedMobBoss
{
    private int turnCounter;
    private const int TurnsPerDesicion = 5;
    
    private bool fakeDead;
    private string myTwinId = "0";

    /// <summary>
    /// Share of MaxHP restored by the next resurrect, halved after each one: 0.5, then 0.25, then
    /// 0.125.
    /// </summary>
    private float hpRateAfterResurrect = 0.5f;

    protected override void OnFirstTimeSeeHero()
    {
        base.OnFirstTimeSeeHero();
    }

    public void setMyTwin(MobPresidentGeminiMelee twin)
    {
        this.myTwinId = twin.ECSID;
    }

    public void resurrect()
    {
        this.state = MobAiState.Hunting;
        this.fakeDead = false;
        // Adding the difference sets HP to exactly the target: with MaxHP 400 and hp 0, the first
        // call adds 200 and the second adds 100.
        this.addHP(this.MaxHP * this.hpRateAfterResurrect - this.hp);
        this.hpRateAfterResurrect *= 0.5f;
        
        // Retakes the cell released at the fake death.
        this.world.objectOccupyCell(this);
        
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("zombie_rebirth1");
    }

    public override void die(BaseObject killer)
    {
        var twin = ObjRef.FindObj<MobPresidentGeminiMelee>(this.myTwinId);
        // Kills the melee twin through reallyDie, which bypasses its twin check, so the pair dies
        // together and the key drops from this side.
        if (twin == null || (twin != null && twin.isDead()))
        {
            this.reallyDie(killer);
            if (twin != null)
            {
                twin.reallyDie(killer);
            }
            this.dropBossLoots();
            this.realBossSlantEffect();
        }
        else
        {
            this.world.createBlood(this.transform, this.bioType);
            spendTime(Design.TICK);
            endMyTurn();
            this.world.objectReleaseCell(this);
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("mob_die2");
            
            // Skips its turns until the melee twin resurrects it.
            this.fakeDead = true;
        }
    }

    private void dropBossLoots()
    {
        if (this.isHologram)
        {
            return;
        }

        var loot = this.world.createItemInCell("Zombie Key", this.pos);
        loot.dropAround(this.pos, false, true, this);
    }

    public void reallyDie(BaseObject killer)
    {
        base.die(killer);
    }
    
    protected override void basicBossSlantEffect()
    {
        
    }

    private void realBossSlantEffect()
    {
        base.basicBossSlantEffect();
    }

    protected override void doAction()
    {
        if (this.fakeDead)
        {
            spendTime(Design.TICK);
            endMyTurn();
            return;
        }
        
        base.doAction();
    }

    protected override void applyAttackDebuff(Character enemy, Damage damage)
    {
        base.applyAttackDebuff(enemy, damage);

        var twin = ObjRef.FindObj<MobPresidentGeminiMelee>(this.myTwinId);
        if (twin != null && !twin.isDead())
        {
            // Each hit has a 30% chance to give the living melee twin an HP buff of 5% of its
            // MaxHP for 3000; MaxHP 600 gives deltaHP 30.
            if (RandomExt.Float() < 0.3f)
            {
                var buff = twin.addBuff(Buff.BuffType.HP) as BuffHP;
                buff.deltaHP = twin.MaxHP * 0.05f;
                buff.duration = 3000;
                buff.apply();
                GLog.n(string.Format(ScriptLocalization.HealingBy, Design.T(twin.displayName), Design.T(this.displayName)));
            }
        }
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);

        writer.Write(this.myTwinId);
        writer.Write(this.turnCounter);
        writer.Write(this.hpRateAfterResurrect);
        writer.Write(this.fakeDead);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);

        // Must read the four fields in the order save writes them.
        this.myTwinId = reader.Read<string>();
        this.turnCounter = reader.Read<int>();
        this.hpRateAfterResurrect = reader.Read<float>();
        this.fakeDead = reader.Read<bool>();
    }
}
