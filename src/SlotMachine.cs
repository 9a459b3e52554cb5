using UnityEngine;

/// <summary>
/// Anything thrown at it is a coin. Pays out 5% of the time three big piles of gold, 25% of the time
/// one mid pile, else nothing.
/// </summary>
public class SlotMachine : MonoBehaviour
{
	public void InsertCoin()
	{
		BaseObject baseObject = GetComponent<BaseObject>();
		World world = baseObject.getWorld();
		float r = RandomExt.Float();
		int piles = 0;
		Gold.AmountType type = Gold.AmountType.mid;
		if (r < 0.05f)
		{
			piles = 3;
			type = Gold.AmountType.big;
			world.effects.speak(transform, Design.T("Jackpot!"), true);
		}
		else if (r < 0.3f)
		{
			piles = 1;
		}
		else
		{
			world.effects.speak(transform, Design.T("Try again!"));
		}

		for (int i = 0; i < piles; i++)
		{
			Gold g = world.createItemInCell(Design.GoldName, baseObject.getPos(), 1) as Gold;
			g.setAmountType(null, type);
			g.dropAround(baseObject.getPos());
		}
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(piles > 0 ? "CashRegister" : "buy");
	}
}
