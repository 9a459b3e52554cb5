/*
 * Runs a ranged mob whose shot is a "Bomb Plus" thrown at the target.
 */
using UnityEngine;

public class MobMafiaBozz : RangedMob {
    protected override void Awake() {
        base.Awake();
    }

    protected override void Start() {
        base.Start();
    }

    protected override void Update() {
        base.Update();
    }

    public override bool initDesign(ActorDesign design) {
        bool success = base.initDesign(design);
        if (!success) { return success; }
        return success;
    }

    public override void fireBullet(Character target) {
        // The bomb is created in its own bag and thrown from its cell to the target's cell, and
        // the mob then turns to face that cell.
        Item item = world.createItemInCharBag("Bomb Plus", this, 1);
		item.throwMe(pos, target.getPos());
        setDirToCell(target.getPos());
    }
}
