/// <summary>
/// Base class of the scripted game events. createInstance picks a subclass from the JSON type
/// string, and each class it can build calls this base trigger first and returns false if it fails.
/// The base constructor reads the optional failedToId that all events share.
/// </summary>
public class GameEvent
{
    /// <summary>
    /// Stays -1 when the JSON has no failedToId key.
    /// </summary>
    protected int failedToId = -1;

    public GameEvent(JSONObject json)
    {
        if (json.ContainsKey("failedToId"))
        {
            failedToId = (int)json.GetNumber("failedToId");
        }
    }

    public int FailedToId
    {
        get { return failedToId; }
    }

    public static GameEvent createInstance(JSONObject json)
    {
        switch (json.GetString("type"))
        {
            case "ChangeCamp":
                return new EventChangeCamp(json);
            case "ChangeToZombie":
                return new EventChangeToZombie(json);
            case "GiveItem":
                return new EventGiveItem(json);
            case "StartQuest":
                return new EventStartQuest(json);
            case "SubmitQuest":
                return new EventSubmitQuest(json);
            case "LinkToDialogue":
                return new EventLinkToDialogue(json);
            case "HireMe":
                return new EventHireMe(json);
            case "TradeWithMe":
                return new EventTradeWithMe(json);
            case "FixHand1Weapon":
                return new EventFixHand1Weapon(json);
            case "ChangeTalent":
                return new EventChangeTalent(json);
            case "FullGeneRecombine":
                return new EventFullGeneRecombine(json);
            case "ShowScore":
                return new EventShowScore(json);
		}
		// An unrecognised or missing type yields null, so callers must check the result before
		// triggering it.
		return null;
    }

    public virtual bool trigger(Mob npc)
    {
        // The base check always passes; subclasses call it first and return false when it does
        // not.
        return true;
    }
}
