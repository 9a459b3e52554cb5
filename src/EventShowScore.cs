/// <summary>
/// Event that opens the last run's score in the UI and succeeds once the base check passes.
/// </summary>
public class EventShowScore : GameEvent
{
    public EventShowScore(JSONObject json) : base(json)
    {
    }

    public override bool trigger(Mob mob)
    {
        if (!base.trigger(mob))
        {
            return false;
        }

        World.instance.ui.showLastRunScore();
        return true;
    }
}
