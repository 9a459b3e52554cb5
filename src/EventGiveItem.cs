/// <summary>
/// Event that moves a configured number of one item type between the hero and the NPC, either
/// handing the items over or using them on the target at once.
/// </summary>
public class EventGiveItem : GameEvent
{
    private string itemType;
    private int number;
    private string targetCharName;
    private bool useItemNow;

    public EventGiveItem(JSONObject json) : base(json)
    {
        itemType = json.GetString("item");
        number = (int)json.GetNumber("num");
        targetCharName = json.GetString("to");
        // Only the presence of the use key matters; its value is never read.
        if (json.ContainsKey("use"))
        {
            useItemNow = true;
        }
    }

    public override bool trigger(Mob npc)
    {
        if (!base.trigger(npc))
        {
            return false;
        }


        Character src = npc;
        Character tgt = World.instance.getHero();

        // Any to value other than the exact string Hero reverses the direction, so the hero
        // becomes the source.
        if (targetCharName != "Hero")
        {
            // give item to npc
            src = World.instance.getHero();
            tgt = npc;
        }

        if (useItemNow)
        {
            return World.instance.useItem(src, tgt, itemType, number);
        }
        return World.instance.giveItem(src, tgt, itemType, number);
    }
}
