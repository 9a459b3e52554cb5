/// <summary>
/// Event that calls turnForm(false) on the mob and succeeds only when that call returns a Mob
/// rather than null.
/// </summary>
public class EventChangeToZombie : GameEvent
{
    public EventChangeToZombie(JSONObject json) : base(json)
    {
    }

    public override bool trigger(Mob npc)
    {
        if (!base.trigger(npc))
        {
            return false;
        }
        Mob m = npc.turnForm(false);
        return (m != null);
    }
}
