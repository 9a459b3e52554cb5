/*
 * Runs a boss with two modes. Normally it offers dialogue, and once hurt below 80% HP while the
 * hero is in sight, it drops the dialogue and joins camp Hybrid. A started quest switches on
 * protection mode: HP resets to 100, and on every eighth in-sight action with no summons alive,
 * for up to three waves, it spawns two Spitfires α and a Worker in the boss exit room, all hunting
 * the boss itself. Protection completes after the third wave once every summon is gone. The
 * boss-slain effect runs only on a real death outside protection mode or when the quest completes.
 */
using System.Collections.Generic;

public class MobSatoru : MobBoss
{
    private int turnCounter;
    private int wave;
    private bool isProtectionMode;
    /// <summary>
    /// Set by onQuestComplete. Together with protection mode it stops item drops.
    /// </summary>
    private bool protectionQuestSumbmitted;
    private const int MaxWave = 3;
    private const int TurnsPerDesicion = 8;
    private List<string> fanIds = new List<string>();

    public override void CreateID()
    {
        base.CreateID();
        assignDialogue(1012);
        charHUD.showNamePanel();
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    public override void die(BaseObject killer)
    {
        // Dying while under protection counts as failing the escort, so it logs the failure and
        // plays a game-over sound in place of the slain effect.
        if(isProtectionMode)
        {
            GLog.n(string.Format(I2.Loc.ScriptLocalization.FailedToProtectMJ, Design.T(displayName)));
            SingletonMonoBehaviour<AudioManager>.Instance.StopBGM();
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("gameover2");
        }
        else
        {
            realBossSlantEffect();
        }
        base.die(killer);
    }

    /// <summary>
    /// The base call is suppressed so the effect can be fired only from die, through
    /// realBossSlantEffect.
    /// </summary>
    protected override void basicBossSlantEffect()
    {
        // do nothing, do real boss slant later.
    }

    private void realBossSlantEffect()
    {
        // Reaches the base implementation directly, bypassing the empty override.
        base.basicBossSlantEffect();
    }

    protected override bool canDropItem()
    {
        // Drops are blocked only when protection mode and a submitted quest are both true.
        return !(isProtectionMode && protectionQuestSumbmitted);
    }

    protected override void OnFirstTimeSeeHero()
    {
        base.OnFirstTimeSeeHero();
        SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("boss joker");
    }

    public override bool isProtectionComplete()
    {
        // Needs all three waves spawned and every tracked summon, Workers included, dead.
        return wave >= MaxWave && fanIds.Count == 0;
    }

    public override void onQuestStarted()
    {
        base.onQuestStarted();
        isProtectionMode = true;
        wave = 0;
        // Protection mode resets base max HP to a fixed 100.
        setBaseMaxHP(100);
        SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("boss joker");
    }

    public override void onQuestComplete()
    {
        base.onQuestComplete();
        SingletonMonoBehaviour<AudioManager>.Instance.StopBGM();
        world.ui.bossSlainEffect();
        protectionQuestSumbmitted = true;
    }

    protected override void doAction()
    {
        base.doAction();
        updateFans();

        if (IsHeroInSight())
        {
            // canInteract guards this, so the switch to Hybrid with the dialogue disabled happens
            // once, and only outside protection mode.
            if (canInteract() && !isProtectionMode && hp < MaxHP * 0.8f) // your work here is done.
            {
                disableDialogue();
                setCamp(Camp.Hybrid);
            }

            var regularLevel = world.getLevel() as RogueLevel.RegularLevel;
            // The counter advances only on actions with the hero in sight, which also paces the
            // idling in aiHunting.
            turnCounter++;
            // Example: counters of 8, 16 and 24, each with no summons alive, give waves 1, 2 and
            // 3. A wave is counted even when the boss is outside the exit room and nothing spawns.
            if (turnCounter % TurnsPerDesicion == 0 && fanIds.Count == 0 && wave < MaxWave)
            {
                ++wave;
                var currentRoom = regularLevel.getRoomForPoint(regularLevel.cell2Point(pos));
                if (currentRoom != null && currentRoom is RogueLevel.BossExitRoom)
                {
                    // Outside protection mode no Spitfires spawn, only the Worker below.
                    var fanNumberToSpawn = isProtectionMode ? 2 : 0;
                    for (int i = 0; i < fanNumberToSpawn; ++i)
                    {
                        var cell = Mob.getRandomCellInRoom(regularLevel, currentRoom);
                        var fan = spawnMob("Spitfires α", cell);
                        GLog.i(string.Format(I2.Loc.ScriptLocalization.SummonAFew, Design.T(displayName), Design.T(fan.displayName)));
                        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("zombie_rebirth" + RandomExt.IntRange(1, 2));
                    }

                    var spawnCell = Mob.getCellBesideWall(regularLevel, currentRoom);
                    spawnMob("Worker", spawnCell);
                }
            }

            // During protection, every fifth in-sight action gives the hero an even chance of a
            // +0.3 attack buff lasting 3000.
            if(isProtectionMode && turnCounter % 5 == 0)
            {
                if(RandomExt.Float() < 0.5f)
                {
                    var buff = world.getHero().addBuff(Buff.BuffType.Attack) as BuffAttack;
                    buff.deltaAttackRate = 0.3f;
                    buff.duration = 3000;
                    buff.apply();
                }
            }
        }
    }

    /// <summary>
    /// Every spawn hunts this boss, sees as far as the shadow caster allows and is tracked in
    /// fanIds. The next wave therefore waits until each one, Worker included, is dead.
    /// </summary>
    private Mob spawnMob(string mobName, int cell)
    {
        var fan = world.createMob(mobName, cell, true);
        fan.state = MobAiState.Hunting;
        fan.setEnemy(this);
        fan.setViewDistance(ShadowCaster.MAX_DISTANCE);
        fan.setCamp(Camp.Hybrid);
        fanIds.Add(fan.ECSID);
        return fan;
    }

    private void updateFans()
    {
        for (int i = fanIds.Count - 1; i >= 0; --i)
        {
            if (ObjRef.FindObj<Mob>(fanIds[i]) == null)
            {
                fanIds.RemoveAt(i);
            }
        }
    }

    protected override bool aiHunting(bool enemyInFOV, bool justAlerted)
    {
        // Idles when the counter modulo 8 is 0 to 4 and hunts on 5 to 7. The counter is advanced
        // only in doAction.
        if(turnCounter % TurnsPerDesicion < 5)
        {
            spendTime(Design.TICK);
            endMyTurn();
            return true;
        }
        return base.aiHunting(enemyInFOV, justAlerted);
    }

    protected override void applyAttackDebuff(Character enemy, Damage damage)
    {
        base.applyAttackDebuff(enemy, damage);
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);
        writer.Write(turnCounter);
        writer.Write(fanIds);
        writer.Write(wave);
        writer.Write(isProtectionMode);
        writer.Write(protectionQuestSumbmitted);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        turnCounter = reader.Read<int>();
        fanIds = reader.ReadList<string>();
        wave = reader.Read<int>();
        isProtectionMode = reader.Read<bool>();
        // Saves older than data version 3 lack this flag, so it stays false after loading them.
        if (GameRunData.LoadingDataVer >= 3)
        {
            protectionQuestSumbmitted = reader.Read<bool>();
        }
    }
}
