/// <summary>
/// Event that opens the talents panel for the player; it uses the mob only for the base check and
/// succeeds once that check passes.
/// </summary>
public class EventChangeTalent : GameEvent
{
    public EventChangeTalent(JSONObject json) : base(json)
    {
    }

    public override bool trigger(Mob mob)
    {
        if (!base.trigger(mob))
        {
            return false;
        }

        World.instance.ui.showTalentsPanel(true);
        return true;
    }
}
