/*
 * Runs a mob that spills gold each time it is damaged, out of a pool worth five times its normal
 * gold drop, set when its design is applied. Each hit drops between 5% and 20% of that full total,
 * capped by what is left, and the remaining pool is saved.
 */
using UnityEngine;

public class MobMafiaBoss : Mob {
    private int goldToDrop;

    public override bool initDesign(ActorDesign design) {
        bool success = base.initDesign(design);
        if (!success) {
            return success;
        }

        goldToDrop = getTotalGoldToDrop();

        return success;
    }

    private int getTotalGoldToDrop() {
        return getGoldToDrop()*5;
    }

    public override bool damage(Damage dmg, BaseObject src) {
        var isOk = base.damage(dmg, src);
        // With a normal drop of 20 the total is 100; a roll of 0.12 drops 12 and leaves 88 in the
        // pool. Gold drops whatever base.damage returned.
        var gold = Mathf.RoundToInt(getTotalGoldToDrop()*RandomExt.Float(0.05f, 0.2f));
        if (goldToDrop > 0 && gold > 0) {
            if (gold > goldToDrop) {
                // The last spill takes whatever remains.
                gold = goldToDrop;
            }
            goldToDrop -= gold;
            var newGold = world.createItemInCell(Design.GoldName, pos, 1) as Gold;
            newGold.setGoldAmount(gold);
            newGold.dropAround(pos);
        }
        return isOk;
    }

    public override void save(ES2Writer writer) {
        base.save(writer);
        writer.Write(goldToDrop);
    }

    public override void load(ES2Reader reader) {
        base.load(reader);
        goldToDrop = reader.Read<int>();
    }
}
