/// <summary>
/// Game event that reads a camp name from its JSON and, once the base check passes, moves the given
/// mob into the matching camp.
/// </summary>
public class EventChangeCamp : GameEvent
{
    private string campStr;

    public EventChangeCamp(JSONObject json) : base(json)
    {
        campStr = json.GetString("camp");
    }

    public override bool trigger(Mob npc)
    {
        if (!base.trigger(npc))
        {
            return false;
        }
        // An unknown or missing camp string keeps this Hybrid default, so the mob still ends up in
        // the Hybrid camp and the event reports success.
        Camp camp = Camp.Hybrid;
        switch (campStr)
        {
            case "Hybrid":
                camp = Camp.Hybrid;
                break;
            case "Human":
                camp = Camp.Human;
                break;
            case "Zombie":
                camp = Camp.Zombie;
                break;
            case "NeutralFriendly":
                camp = Camp.NeutralFriendly;
                break;
        }

        npc.setCamp(camp);
        return true;
    }
}
