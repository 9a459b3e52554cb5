using UnityEngine;

/// <summary>
/// A unit that acts when its own time is not ahead of the world clock; units sort by myTime.
/// </summary>
public class TurnBasedUnit : MonoBehaviour, System.IComparable<TurnBasedUnit>
{
    protected TurnMgr turnManager;
    protected int myTime;
    protected bool isDoingMyTurn;
    protected float myTimeSpeed = 1f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void setTurnManager(TurnMgr manager)
    {
        turnManager = manager;
    }

    public bool isFinishedMyTurn()
    {
        return !isDoingMyTurn;
    }

    public void setTimeSpeed(float speed)
    {
        myTimeSpeed = speed;
    }

    public virtual bool doTurn()
    {
        isDoingMyTurn = true;
        // A unit whose time is ahead of the world clock skips this round and ends its turn at
        // once.
        if (myTime > turnManager.getWorldTime()) {
            endMyTurn();
            return false;
        }
        return true;
    }

    public void spendTime(float time) {
        spendTime(Mathf.RoundToInt(time));
    }

    /// <summary>
    /// The cost is scaled by 1/speed: at speed 2, 1000 costs 500. A speed of 0 or less is clamped
    /// before dividing, and a time that would pass int.MaxValue stays at int.MaxValue.
    /// </summary>
    public virtual void spendTime(int time) {
        if (myTimeSpeed <= 0) myTimeSpeed = float.Epsilon;
        float cost = time * (1f/myTimeSpeed);
        myTime = cost < (double)int.MaxValue - myTime ? myTime + Mathf.RoundToInt(cost) : int.MaxValue;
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
    /// int.MaxValue sorts the unit last and keeps it skipping every round.
    /// </summary>
    protected void diactivate()
    {
        myTime = int.MaxValue;
    }

    public virtual void setTime(int newTime) {
        myTime = newTime;
    }

    /// <summary>
    /// The read order in load must match this write order.
    /// </summary>
    public virtual void save(ES2Writer writer) {
        writer.Write(myTime);
        writer.Write(myTimeSpeed);
        writer.Write(isDoingMyTurn);
    }

    public virtual void load(ES2Reader reader) {
        myTime = reader.Read<int>();
        myTimeSpeed = reader.Read<float>();
        isDoingMyTurn = reader.Read<bool>();
    }

    public int CompareTo(TurnBasedUnit other) {
        // A null value means that this object is greater.
        if (other == null)
            return 1;
        else
            return this.myTime.CompareTo(other.myTime);
    }
}
