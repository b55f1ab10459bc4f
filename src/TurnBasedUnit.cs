/*
 * Gives an object a time stamp for a time-ordered turn system. TurnMgr sorts units through
 * CompareTo on myTime and calls doTurn, which refuses the turn and ends it when myTime is still
 * ahead of world time. An acting unit moves myTime forward with spendTime, scaled by its speed,
 * then calls endMyTurn so that isFinishedMyTurn lets the manager go on. setTurnManager must run
 * before doTurn.
 */
using UnityEngine;
using System;

public class TurnBasedUnit : MonoBehaviour, System.IComparable<TurnBasedUnit>
{
    protected TurnMgr turnManager;

    protected int myTime;
    protected bool isDoingMyTurn;

    protected float myTimeSpeed = 1.0f;


    void Start()
    {

    }

    void Update()
    {
    
    }

    public void setTurnManager(TurnMgr manager)
    {
        turnManager = manager;
    }

    public bool isFinishedMyTurn()
    {
        return !isDoingMyTurn;
    }

    // 小于1变慢，大于1变快
    public void setTimeSpeed(float speed)
    {
        myTimeSpeed = speed;
    }

    public virtual bool doTurn()
    {
        isDoingMyTurn = true;
        if (myTime > turnManager.getWorldTime())
        {
            this.endMyTurn();
            return false;
        }
        else
        {
            return true;
        }
    }

    public void spendTime(float time)
    {
        spendTime(Mathf.RoundToInt(time));
    }

    public virtual void spendTime(int time)
    {
        // Zero or negative speeds become float.Epsilon, so the division that follows is never by
        // zero. Speed 0.5 turns 10 into 20, and speed 2 turns it into 5.
        if (myTimeSpeed <= 0)
        {
            myTimeSpeed = float.Epsilon;
        }

        // at a speed near zero the time spent passes int's range: the unit then waits for good
        myTime += (int)Math.Min(Math.Round(time * (1 / myTimeSpeed)), (double)int.MaxValue - myTime);
    }

    protected virtual void endMyTurn()
    {
        isDoingMyTurn = false;
    }

    public int getMyTime()
    {
        return myTime;
    }

    /// <summary>
    /// int.MaxValue sorts after every other time and stays above world time, so doTurn keeps
    /// refusing this unit.
    /// </summary>
    protected void diactivate()
    {
        myTime = int.MaxValue;
    }

    public virtual void setTime(int newTime)
    {
        myTime = newTime;
    }

    /// <summary>
    /// load reads the same three values in the same order.
    /// </summary>
    public virtual void save(ES2Writer writer)
    {
        writer.Write(myTime);
        writer.Write(myTimeSpeed);
        writer.Write(isDoingMyTurn);
    }

    public virtual void load(ES2Reader reader)
    {
        myTime = reader.Read<int>();
        myTimeSpeed = reader.Read<float>();
        isDoingMyTurn = reader.Read<bool>();
    }

    /// <summary>
    /// A null other sorts before this unit. Equal times compare as equal, and List.Sort does not
    /// keep their order.
    /// </summary>
    public int CompareTo(TurnBasedUnit other)
    {
        if (other == null)
        {
            return 1;
        }

        return myTime.CompareTo(other.myTime);
    }
}
