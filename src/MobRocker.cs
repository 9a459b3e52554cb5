/*
 * Runs a boss that summons fans while hunting. Each hunting turn it first drops fans that no
 * longer exist from its ID list, then advances a turn counter. When the hero is in sight, no fans
 * are left and the counter has passed six, it places fans on free adjacent cells, in camp Hybrid
 * and already hunting. The counter also makes the boss idle on most turns of each six-turn cycle.
 * The counter and the fan ID list are saved.
 */
using System.Collections.Generic;
using I2.Loc;

public class MobRocker : MobBoss
{
    private int turnCounter;
    /// <summary>
    /// Filled only when loading saves older than data version 1, which stored a number here in
    /// place of the fan list.
    /// </summary>
    private int fanNumber;
    private const int MaxFan = 4;
    private const int TurnsPerDesicion = 6;
    /// <summary>
    /// ECS IDs of summoned fans. updateFans prunes missing ones, so an empty list means every fan
    /// is gone.
    /// </summary>
    private List<string> fanIds = new List<string>();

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
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("GuitarEnd");
        base.die(killer);
    }

    protected override void OnFirstTimeSeeHero()
    {
        base.OnFirstTimeSeeHero();
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("GuitarStart");
        SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("boss rocker");
    }

    protected override bool aiHunting(bool enemyInFOV, bool justAlerted)
    {
        updateFans();
        turnCounter++;
        if (IsHeroInSight() && fanIds.Count == 0)
        {
            // The counter advances every hunting turn; the spawn fires once it has passed 6.
            // Subtracting 6 keeps any overshoot left over from turns when fans were alive.
            if (turnCounter > TurnsPerDesicion)
            {
                turnCounter -= TurnsPerDesicion;

                // Each of these rounds places at most one fan.
                var numberToSpawn = RandomExt.IntRange(2, 3);
                for (int i = 0; i < numberToSpawn; i++)
                {
                    // Scans NEIGHBOURS4 except its last entry and takes the first valid, passable
                    // cell with no object. The break ends the round after one fan, and a round
                    // with no free cell spawns nothing.
                    for (int j = 0; j < Level.NEIGHBOURS4.Length - 1; ++j)
                    {
                        var cell = pos + Level.NEIGHBOURS4[j];
                        if(world.getLevel().isCellValid(cell) && world.getLevel().map[cell].passable && !world.findInCell<BaseObject>(cell))
                        {
                            var fan = world.createMob("Super Fans I", cell, true);
                            fan.setCamp(Camp.Hybrid);
                            fan.state = MobAiState.Hunting;
                            fanIds.Add(fan.ECSID);
                            GLog.i(string.Format(ScriptLocalization.SummonAFew, Design.T(displayName), Design.T(fan.displayName)));
                            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("zombie_rebirth" + RandomExt.IntRange(1, 2));
                            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("GuitarSummon");
                            break;
                        }
                    }
                }
            }
        }
        
        // Idles when the counter modulo 6 is 0 to 3 and hunts on 4 or 5. Example: a counter of 7
        // becomes 1 after a spawn, so the boss idles; counters of 4 and 5 hunt.
        if(turnCounter % TurnsPerDesicion < 4)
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

    private void updateFans()
    {
        // Walks backward so RemoveAt does not skip the next entry.
        for(int i = fanIds.Count - 1; i >= 0; --i)
        {
            if(ObjRef.FindObj<Mob>(fanIds[i]) == null)
            {
                fanIds.RemoveAt(i);
            }
        }
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);
        writer.Write(turnCounter);
        writer.Write(fanIds);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        turnCounter = reader.Read<int>();
        if (GameRunData.LoadingDataVer < 1)
        {
            // Older saves hold a count where newer ones hold the ID list. Reading it keeps the
            // stream aligned, while the list stays empty.
            fanNumber = reader.Read<int>();
        }
        if (GameRunData.LoadingDataVer >= 1)
        {
            fanIds = reader.ReadList<string>();
        }
    }
}
