/// <summary>
/// A map object that takes part in the turn order without acting: each turn only passes time.
/// </summary>
public class Element : BaseObject
{
	public override bool doTurn()
	{
		if (!base.doTurn()) return false;
		spendTime(Design.TICK);
		endMyTurn();
		return true;
	}
}
