/// <summary>
/// Event that repairs the hero's Hand1 equipment for its fix price, charging the gold before the
/// repair.
/// </summary>
public class EventFixHand1Weapon : GameEvent
{
    public EventFixHand1Weapon(JSONObject json) : base(json)
    {
    }

    public override bool trigger(Mob mob)
    {
        if (!base.trigger(mob))
        {
            return false;
        }

        Hero hero = World.instance.getHero();
        Equipment weapon = hero.GetEquipment(Character.BodyPart.Hand1);
        if (weapon)
        {
            int fixGold = weapon.getFixGold();
            // Having exactly the fix price is enough; with no weapon or too little gold, nothing
            // is spent or repaired and the event fails.
            if (hero.Gold >= fixGold)
            {
                hero.spendGold(fixGold);
                weapon.fix();
                return true;
            }
        }
        return false;
    }
}
