/// <summary>
/// Event that looks up the NPC's current dialogue and starts the quest id stored on that dialogue,
/// reporting success after the base check.
/// </summary>
public class EventStartQuest : GameEvent
{
    public EventStartQuest(JSONObject json) : base(json)
    {
    }

    public override bool trigger(Mob npc)
    {
        if (!base.trigger(npc))
        {
            return false;
        }
        Dialogue diag = World.instance.DialogueMgr.findDialogue(npc.DialogueID);
        World.instance.QuestMgr.StartQuest(diag.QuestID);
        return true;
    }
}
