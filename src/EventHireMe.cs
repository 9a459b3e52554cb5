/// <summary>
/// Event that asks the mob to be hired by the hero and reports whatever hireBy returns.
/// </summary>
public class EventHireMe : GameEvent
{
    public EventHireMe(JSONObject json) : base(json)
    {
    }

    public override bool trigger(Mob mob)
    {
        if (!base.trigger(mob))
        {
            return false;
        }

        Hero hero = World.instance.getHero();
        return mob.hireBy(hero);
    }
}
