/*
 * Runs the melee half of a twin boss, linked to MobPresidentGeminiRanged by ECSID. If it dies
 * while the twin lives, it only fakes death: it turns grey, frees its cell and then spends each
 * turn idle. If it dies with the twin missing or dead, both really die and a Zombie Key is
 * dropped. While the ranged twin is dead, it counts turns, logs progress every second turn and
 * resurrects the twin every 20th.
 */
using I2.Loc;
using UnityEngine;

public class MobPresidentGeminiMelee : MobBoss
{
    private int turnCounter;
    private const int TurnsPerDesicion = 20;
    
    private bool fakeDead;
    /// <summary>
    /// Stays "0" until setMyTwin runs; if the lookup finds no twin, dying is final.
    /// </summary>
    private string myTwinId = "0";

    protected override void OnFirstTimeSeeHero()
    {
        base.OnFirstTimeSeeHero();
        SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("boss president");
    }

    public void setMyTwin(MobPresidentGeminiRanged twin)
    {
        this.myTwinId = twin.ECSID;
    }

    public override void die(BaseObject killer)
    {
        var twin = ObjRef.FindObj<MobPresidentGeminiRanged>(this.myTwinId);
        // Kills the twin through reallyDie, which skips the twin's own check, so the pair ends
        // together and loot drops once from this side.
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
            this.charSpriteRenderer.color = Color.grey;
            this.world.createBlood(this.transform, this.bioType);
            // Spending one tick and ending the turn uses up the current turn.
            spendTime(Design.TICK);
            endMyTurn();
            this.world.objectReleaseCell(this);
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("mob_die2");
            
            this.fakeDead = true;
        }
    }

    private void dropBossLoots()
    {
        // Holograms leave no key.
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

        var twin = ObjRef.FindObj<MobPresidentGeminiRanged>(this.myTwinId);
        // The counter advances only on turns when the twin is dead and is not reset after a
        // resurrection.
        if (twin != null && twin.isDead())
        {
            this.turnCounter++;
            if (this.turnCounter % TurnsPerDesicion == 0)
            {
                twin.resurrect();
                GLog.n(string.Format(ScriptLocalization.ResurrectSomeone, Design.T(this.displayName), Design.T(twin.displayName)));
            }

            if (this.turnCounter % 2 == 0)
            {
                // % and / bind left to right, so this is (turnCounter % 20) / 20 as a whole
                // percent: turn 10 shows 50%, and turn 20, right after resurrecting, shows 0%.
                var timeCount = (this.turnCounter % TurnsPerDesicion / (float) TurnsPerDesicion).ToString("P0");
                GLog.n(string.Format(ScriptLocalization.TryingToResurrectSomeone, Design.T(this.displayName), Design.T(twin.displayName)) + timeCount);
            }
        }
    }

    protected override void applyAttackDebuff(Character enemy, Damage damage)
    {
        base.applyAttackDebuff(enemy, damage);
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);

        writer.Write(this.myTwinId);
        writer.Write(this.turnCounter);
        writer.Write(this.fakeDead);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);

        this.myTwinId = reader.Read<string>();
        this.turnCounter = reader.Read<int>();
        this.fakeDead = reader.Read<bool>();
    }
}
