/// <summary>
/// Event that points the mob at another dialogue id from the JSON and then starts an interaction
/// with the hero.
/// </summary>
public class EventLinkToDialogue : GameEvent
{
    private int dialogId;

    public EventLinkToDialogue(JSONObject json) : base(json)
    {
        dialogId = (int)json.GetNumber("dialogueId");
    }

    public override bool trigger(Mob mob)
    {
        if (!base.trigger(mob))
        {
            return false;
        }

        // The dialogue is assigned before interact is called, so the new id is already in place
        // when the interaction begins.
        mob.assignDialogue(dialogId);
        mob.interact(World.instance.getHero());
        return true;
    }
}
