/*
 * A pickup whose gold amount is either set directly or generated from a size tier, and which a
 * Hero collects on use. Both setters halve the amount when the build flavour enables ads. For a
 * Mob owner, the generated amount scales that mob's own gold drop by tier. Otherwise it is drawn
 * from a range that grows with both tier and level index.
 */
using UnityEngine;

public class Gold : PowerupItem
{
    public enum AmountType {
		small,
		mid,
		big,
		big2,
		big3,
		tremendous
	}

    private AmountType amountType;

    public Gold () {}

    protected override void Awake ()
	{
		base.Awake ();
		name = "Gold";
	}

    protected override void Start()
    {
        base.Start();
    }

    public void setGoldAmount(int num) {
        // With ads enabled, integer halving is floored at 1, so 7 becomes 3 and 1 stays 1.
        amount = num;
        if (Build.currentFlavour.EnableAds)
        {
            amount = Mathf.Max(1, amount / 2);
        }
	}

    public void setAmountType(Character owner, AmountType at) {
        amountType = at;
        amount = generateGoldAmount(owner, amountType);
        if (Build.currentFlavour.EnableAds)
        {
            amount = Mathf.Max(1, amount / 2);
        }
    }

    public void setRandomAmountType() {
         // Four weights are drawn and the result is cast straight to AmountType with no owner, so
         // generateGoldAmount takes its level-based branch.
         int type = RandomExt.chances(new float[]{60,30,15,1});
         setAmountType(null, (AmountType) type);
    }


    // NOTE accept nullable owner
    public static int generateGoldAmount(Character owner, AmountType at) {
        int ret = 0;
        if (owner != null && owner is Mob) {
            int v = (owner as Mob).getGoldToDrop();
			// The tier index plus one multiplies the varied mob gold, so small gives 1x and
			// tremendous gives 6x.
			ret = Mathf.RoundToInt(v.variation(0.3f)) * ((int) at + 1);
		} else {
            int levelIndex = World.instance.LevelIndex;
            // At level index 2, small gives min 8+1*12=20 and max 10+1*12=22, while mid gives min
            // 8+2*12=32 and max 10+4*12=58.
            int min = 8 + ((int) at + 1) * (10 + levelIndex);
            int max = 10 + Mathf.RoundToInt(Mathf.Pow(((int) at + 1), 2) * (10 + levelIndex));
            ret = Mathf.RoundToInt(RandomExt.IntRange(min,max).variation(0.3f));
		}
        Debug.Log("g:" + ret);

        // Clamped so the amount is never below 1.
        return Mathf.Max(1, ret);
	}

    protected override void Update()
	{
		base.Update ();
	}

    public override bool use(Actor src, Actor target, int num = 1) {
        // The stored gold amount is passed as the count in place of the caller's num.
        return base.use(src, target, amount);
    }

    protected override void powerUpChar(Character ch) {
        // A non-Hero target gains nothing.
        if (ch is Hero) {
            (ch as Hero).addGold(amount, true);
        }
    }
}
