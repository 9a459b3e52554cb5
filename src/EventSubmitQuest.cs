/// <summary>
/// Event that submits, on behalf of the NPC, the quest tied to the NPC's current dialogue and then
/// reports success.
/// </summary>
public class EventSubmitQuest : GameEvent
{
    public EventSubmitQuest(JSONObject json) : base(json)
    {
    }

    public override bool trigger(Mob npc)
    {
        if (!base.trigger(npc))
        {
            return false;
        }
        World.instance.QuestMgr.submitQuest(npc, World.instance.DialogueMgr.findDialogue(npc.DialogueID).QuestID);
        return true;
    }
}
