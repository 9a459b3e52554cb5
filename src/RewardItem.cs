/*
 * Quest rewards that pay the hero in gold or items. RewardGold pays its gold field and logs a
 * localized message. Its subclasses differ in how the amount is set: one works it out from depth
 * at payout, the others fix it at Create from the kill target's design data. RewardItem moves
 * items from the giver to the hero.
 */
using UnityEngine;
using QuestSystem;

public class RewardGold : QuestReward
{
	public int gold;
    public override void Create(Mob sourceMob)
    {
        base.Create(sourceMob);
    }
    public override void Reward(IRewardGiver giver)
    {
        World.instance.getHero().addGold(gold, true);
		GLog.p(string.Format(I2.Loc.ScriptLocalization.RewardGold, Design.T(World.instance.getHero().displayName), gold));
	}
    public override void save(ES2Writer writer)
    {
		base.save(writer);
		writer.Write(gold);
    }
    public override void load(ES2Reader reader)
    {
		base.load(reader);
		// Only gold is read back, matching save, so any value set at Create survives a reload
		// through this field.
		gold = reader.Read<int>();
    }
}

public class RewardGoldByDepth : RewardGold
{
    public float baseGold;
    public override void Reward(IRewardGiver giver)
    {
        // Here gold acts as a per-depth rate. With baseGold 10, gold 5 and depth 3, the payout is
        // 10 + 5 * 3 = 25.
        int gold = Mathf.RoundToInt(baseGold + this.gold * World.instance.Depth);
        World.instance.getHero().addGold(gold, true);
		GLog.p(string.Format(I2.Loc.ScriptLocalization.RewardGold, Design.T(World.instance.getHero().displayName), gold));
    }
}

public class RewardGoldByEnemiesKill : RewardGold
{
    public override void Create(Mob sourceMob)
    {
        base.Create(sourceMob);
        // The amount is fixed at Create and persisted through the base gold field.
        gold = calculateGold(sourceMob);
    }
    public override void Reward(IRewardGiver giver)
    {
        World.instance.getHero().addGold(gold, true);
        GLog.p(string.Format(I2.Loc.ScriptLocalization.RewardGold, Design.T(World.instance.getHero().displayName), gold));
    }

    public static int calculateGold(Mob sourceMob)
    {
        Character target = sourceMob == null? null: sourceMob.QuestKillTarget.Ref() as Character;
        if (sourceMob != null && target != null)
        {
            // Example: a target worth 7 gold with 4 kills required gives 7 * 2 * 4 = 56. A missing
            // source mob or target gives -1 instead.
            return ((target.DesignData as MobDesign).gold) * 2
                * sourceMob.QuestEnemiesKillNum;
        }
        return -1;
    }
}

public class RewardGoldByKillTarget : RewardGold
{
    public override void Create(Mob sourceMob)
    {
        base.Create(sourceMob);
        // The payout is the target design's Bounty, read once at Create.
        gold = (sourceMob.QuestKillTarget.Ref().DesignData as MobDesign).Bounty;
    }
    public override void Reward(IRewardGiver giver)
    {
        World.instance.getHero().addGold(gold, true);
        GLog.p(string.Format(I2.Loc.ScriptLocalization.RewardGold, Design.T(World.instance.getHero().displayName), gold));
    }
}

public class RewardItem : QuestReward
{
    public string itemTypeName;
    public int amount;
    public override void Reward(IRewardGiver giver)
    {
        // Items flow from the giver to the hero, the reverse of ObjectiveCollection.Submit.
        World.instance.giveItem(giver as Character, World.instance.getHero(), itemTypeName, amount);
        Debug.Log("reward hero with " + itemTypeName + " " + amount);
    }
}
