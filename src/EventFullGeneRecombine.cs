/// <summary>
/// Event that trades 30 talent points for a fresh random roll of the hero's attributes, with
/// sounds, a transform effect and a statistics refresh.
/// </summary>
public class EventFullGeneRecombine : GameEvent
{
    public EventFullGeneRecombine(JSONObject json) : base(json)
    {
    }

    public override bool trigger(Mob mob)
    {
        if (!base.trigger(mob))
        {
            return false;
        }

        // SpendTalentPoints leaves the points untouched and returns false when fewer than 30
        // remain, so nothing below runs.
        if (GameRunData.Instance.SpendTalentPoints(30))
        {
            Hero hero = World.instance.getHero();
            // Only one candidate set is generated, and it is applied directly.
            Hero.RandomInitAttributes[] attrs = hero.generateRandomInitAttributes(1);
            hero.applyRandomAttributes(attrs[0]);
            AudioManager.Instance.PlaySE("human_relief");
            AudioManager.Instance.PlaySE("Squish_ZombieEmerge2");
            World.instance.effects.turnFormEffect(hero.transform);
            World.instance.ui.showHeroStatistics();
            return true;
        }
        return false;
    }
}
