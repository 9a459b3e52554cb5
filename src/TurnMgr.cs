/*
 * Schedules turn-based units by their own time: units are sorted by getMyTime in ascending order
 * and run one after another, and each time the list wraps, the world clock can move on by
 * Constants.ROUND_TIME. startGame must run first with a delegate, which is notified of each clock
 * advance. A unit whose time is ahead of the clock ends its turn at once, so Update keeps chaining
 * to the next unit in the same frame until one is still acting. gameWillOverInTurns sets a
 * countdown that pauses the game automatically.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class TurnMgr : MonoBehaviour
{
    protected TurnBasedUnit currentUnit;
    protected float worldTimeScale;
    protected int worldTime;
    private bool isPaused;
    private TurnMgrDelegate delegator = null;
    private int turnCountToPause;
    protected List<TurnBasedUnit> unitList = new List<TurnBasedUnit>();

    void Start()
    {
        reset();
    }

    public void reset() {
        unitList.Clear();
        currentUnit = null;
        worldTimeScale = 1f;
        worldTime = 0;
        isPaused = false;
        turnCountToPause = -1;
    }

    /// <summary>
    /// Restarts the clock at 0 and orders the units by list position: any Hero gets -1, so it sorts
    /// first, and the others get 0, 1, 2 and so on.
    /// </summary>
    public void resetAllTime() {
        worldTime = 0;
        int i = 0;
        foreach (TurnBasedUnit t in unitList) {
            if (t is Hero) {
                t.setTime(-1);
            }
            else {
                t.setTime(i++);
            }
        }
    }

    void Update()
    {
        if (isPaused)
        {
            return;
        }

        // Units that finish at once (skipped or instant) are chained in the same frame; the loop
        // stops at a unit that is still acting, or after 1000 units so the frame cannot hang.
        if (currentUnit && currentUnit.isFinishedMyTurn())
        {
            int infLoopCount = 0;
            while (gotoNextUnit())
            {
                if (infLoopCount++ > 1000) { Debug.LogError("infinite loop"); break; }
            }
        }
    }

    /// <summary>
    /// With no units this returns without storing the delegate or starting any unit.
    /// </summary>
    public void startGame(TurnMgrDelegate d)
    {
        if (unitList == null || unitList.Count == 0)
        {
            return;
        }
        delegator = d;
        sortUnitList();
        logUnitsTime("TurnManagerStartGame: ");
        currentUnit = unitList[0];
        currentUnit.doTurn();
    }

    public void pauseGame()
    {
        isPaused = true;
    }

    public void gameWillOverInTurns(int turnNum)
    {
        turnCountToPause = turnNum;
    }

    public void addUnit(TurnBasedUnit unit, bool changeTime)
    {
        unit.setTurnManager(this);
        // A new unit is timed just after the latest unit that is not deactivated, so it acts at the
        // end of the order.
        if (changeTime) {
            sortUnitList();
            int last = unitList.FindLastIndex(u => u.getMyTime() != int.MaxValue);
            if (last >= 0) unit.setTime(unitList[last].getMyTime() + 1);
            else unit.setTime(worldTime);
        }
        unitList.Add(unit);
        if (!changeTime) sortUnitList();
    }

    /// <summary>
    /// When the running unit is removed, currentUnit becomes null, IndexOf returns -1, and
    /// gotoNextUnit restarts at index 0.
    /// </summary>
    public void removeUnit(TurnBasedUnit unit)
    {
        unitList.Remove(unit);
        if (currentUnit == unit)
        {
            currentUnit = null;
            gotoNextUnit();
        }
    }

    public void removeAllUnits()
    {
        unitList.Clear();
        currentUnit = null;
    }

    public void sortUnitList()
    {
        unitList.Sort();
    }

    public int getUnitCount()
    {
        return unitList.Count;
    }

    public int getWorldTime()
    {
        return worldTime;
    }

    /// <summary>
    /// Moves to the unit after currentUnit, runs its doTurn, and returns true if that unit has
    /// already finished, which tells Update to continue. Past the end of the list it re-sorts and
    /// starts again at index 0, advancing the clock only while worldTime is below the earliest
    /// unit's time plus ROUND_TIME.
    /// </summary>
    bool gotoNextUnit()
    {
        if (isPaused)
            return false;

        bool isCharDoneMoreTurn = false;
        if (unitList.Count > 0)
        {
            int i = unitList.IndexOf(currentUnit) + 1;
            if (i == unitList.Count)
            {                
                sortUnitList();
                if (worldTime < unitList[0].getMyTime() + Constants.ROUND_TIME) advanceWorldTime();
                i = 0;

            }
            currentUnit = unitList[i];
            currentUnit.doTurn();
            isCharDoneMoreTurn = currentUnit.isFinishedMyTurn();
        }
        return isCharDoneMoreTurn;
    }

    public void onUnitComplete(TurnBasedUnit unit)
    {

    }

    public float getTimeScale()
    {
        return worldTimeScale;
    }

    /// <summary>
    /// The clock moves only while it has not passed the latest unit's time. A countdown above 0
    /// drops by one on each call, and reaching 0 pauses the game and resets the countdown to -1;
    /// for example, gameWillOverInTurns(2) pauses on the second call.
    /// </summary>
    void advanceWorldTime() {
        if (unitList.Count > 0) {
            if (worldTime <= unitList[unitList.Count - 1].getMyTime()) {
                worldTime += Constants.ROUND_TIME;
                delegator.onAdvanceWorldTime();
            }

            if (turnCountToPause > 0) {
                turnCountToPause--;
                if (turnCountToPause == 0) {
                    pauseGame();
                    turnCountToPause = -1;
                }
            }
        }

        logUnitsTime("advance world time");
    }

    public void logUnitsTime(string title = "") {
    }

    /// <summary>
    /// Only the time scale and the clock are stored; the units are not.
    /// </summary>
    public void save(ES2Writer writer) {
        writer.Write(worldTimeScale);
        writer.Write(worldTime);
    }

    public void load(ES2Reader reader) {
        worldTimeScale = reader.Read<float>();
        worldTime = reader.Read<int>();
    }
}
