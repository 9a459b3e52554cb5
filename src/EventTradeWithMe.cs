/// <summary>
/// Event that opens the trading screen with the mob and succeeds once the base check passes.
/// </summary>
public class EventTradeWithMe : GameEvent
{
    public EventTradeWithMe(JSONObject json) : base(json)
    {
    }

    public override bool trigger(Mob mob)
    {
        if (!base.trigger(mob))
        {
            return false;
        }

        World.instance.ui.showTradingWith(mob);
        return true;
    }
}
