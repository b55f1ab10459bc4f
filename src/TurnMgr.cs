/*
 * Runs a time-ordered turn loop over registered units kept in unitList, sorted by their time. When
 * the current unit reports finished, Update keeps stepping with gotoNextUnit for as long as each
 * next unit also finishes at once. On passing the end of the list it re-sorts, may advance world
 * time by R.TIME_UNIT and notify the delegate, then restarts from the first unit. Update does
 * nothing until startGame sets currentUnit. Once paused, by pauseGame or by the countdown, the
 * loop stays stopped until reset.
 */
using UnityEngine;
using System.Collections.Generic;

public class TurnMgr : MonoBehaviour 
{
    protected TurnBasedUnit currentUnit;

    protected float worldTimeScale;

    protected int worldTime;

    private bool isPaused;

    protected List<TurnBasedUnit> unitList = new List<TurnBasedUnit>();

    private TurnMgrDelegate delegator;

    /// <summary>
    /// Number of world-time advances left before pausing; -1 means no countdown.
    /// </summary>
    private int turnCountToPause = -1;

    void Start()
    {
        reset();
    }

    public void reset()
    {
        unitList.Clear();
        this.currentUnit = null;
        worldTimeScale = 1;

        worldTime = 0;

        isPaused = false;

        turnCountToPause = -1;
    }

    /// <summary>
    /// Sets the hero to -1 and the other units to 0, 1, 2 and so on in list order, so the hero
    /// sorts first when the list is sorted again.
    /// </summary>
    public void resetAllTime()
    {
        worldTime = 0;
        int i = 0;
        foreach (var unit in unitList)
        {
            if (unit is Hero)
                unit.setTime(-1);
            else
            {
                unit.setTime(i++);
            }
        }
    }

    void Update()
    {
        if (isPaused)
        {
            return;
        }

        if (currentUnit && currentUnit.isFinishedMyTurn())
        {
            int loopSafeCount = 0;
            while (gotoNextUnit())
            {
                // Caps a single frame at about a thousand unit steps and logs an error, so units
                // that keep finishing instantly cannot hold the frame forever.
                if (loopSafeCount++ > 1000)
                {
                    UnityEngine.Debug.LogError("infinite loop");
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Does nothing when there are no units; otherwise the unit with the lowest time starts. The
    /// delegate stored here is needed later by advanceWorldTime.
    /// </summary>
    public void startGame(TurnMgrDelegate d)
    {
        if (unitList == null || unitList.Count == 0)
        {
            return;
        }

        this.delegator = d;

        this.sortUnitList();
        this.logUnitsTime("TurnManagerStartGame: ");

        this.currentUnit = unitList[0];
        this.currentUnit.doTurn();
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

        // With changeTime, the new unit is timed one after the latest unit, or at world time when
        // the list is empty, so appending it keeps the list sorted; a last time of 30 gives 31.
        // Without changeTime, the unit keeps its own time and the list is re-sorted.
        if (changeTime)
        {
            this.sortUnitList();

            if (unitList.Count > 0)
            {
                int time = unitList[unitList.Count - 1].getMyTime() + 1;
                unit.setTime(time);
            }
            else
            {
                unit.setTime(worldTime);
            }
        }

        unitList.Add(unit);
        if (!changeTime)
        {
            this.sortUnitList();
        }
    }

    public void removeUnit(TurnBasedUnit unit)
    {
        unitList.Remove(unit);

        // Removing the current unit passes the turn on at once; with currentUnit null,
        // gotoNextUnit starts from the front.
        if (currentUnit == unit)
        {
            currentUnit = null;
            this.gotoNextUnit();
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

    private bool gotoNextUnit()
    {
        if (isPaused)
        {
            return false;
        }
        bool isTurnFinished = false;

        if (unitList.Count > 0)
        {
            // IndexOf gives -1 when currentUnit is null or no longer listed, so nextIndex becomes
            // 0.
            int curIndex = unitList.IndexOf(currentUnit);
            int nextIndex = curIndex + 1;

            if (nextIndex == unitList.Count)
            {
                this.sortUnitList();


                // With the earliest unit at 20 and R.TIME_UNIT at 10, world time 25 advances but
                // 30 does not.
                if (worldTime < unitList[0].getMyTime() + R.TIME_UNIT)
                {
                    this.advanceWorldTime();
                }
                
                nextIndex = 0;
            }

            currentUnit = unitList[nextIndex];
            currentUnit.doTurn();

            // True when the new unit ended its turn inside doTurn, which makes Update's loop go on
            // to the next unit.
            isTurnFinished = currentUnit.isFinishedMyTurn();
        }

        return isTurnFinished;
    }

    public void onUnitComplete(TurnBasedUnit unit)
    {
    }


    public float getTimeScale()
    {
        return worldTimeScale;
    }

    private void advanceWorldTime()
    {
        if (unitList.Count > 0)
        {
            // Advances only while world time is not past the latest unit's time. The delegate is
            // called on each advance, so startGame must have set it.
            if (worldTime < unitList[unitList.Count - 1].getMyTime() + 1)
            {
                worldTime += R.TIME_UNIT;
                delegator.onAdvanceWorldTime();
            }

            // The countdown drops on every call, whether or not world time moved; at zero the
            // manager pauses and the countdown is switched off.
            if (turnCountToPause > 0)
            {
                turnCountToPause--;
                if (turnCountToPause == 0)
                {
                    pauseGame();
                    turnCountToPause = -1;
                }
            }

        }

        logUnitsTime("advance world time");
    }

    public void logUnitsTime(string title = "")
    {
        string s = "worldTime[" + worldTime.ToString("0") + "],  ";
        for (int i = 0; i < unitList.Count; i++)
        {
            s += unitList[i].name + "[" + unitList[i].getMyTime().ToString("0") + "],  ";
        }

        UnityEngine.Debug.Log(title + " ---> " + s);
    }

    /// <summary>
    /// Only the time scale and world time are written, and unit times are not included; load must
    /// read them in this order.
    /// </summary>
    public void save(ES2Writer writer)
    {
        writer.Write(worldTimeScale);
        writer.Write(worldTime);
    }
    public void load(ES2Reader reader)
    {
        worldTimeScale = reader.Read<float>();
        worldTime = reader.Read<int>();
    }
}
