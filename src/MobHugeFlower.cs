/*
 * Runs a ranged mob that, on each turn it gets to act, gives an attack-rate buff to every other
 * Character of its own camp within its view distance. The buff size is a field that other code can
 * change through setAttackBuffRate, and it is saved with the mob.
 */
using System.Collections.Generic;
using UnityEngine;

public class MobHugeFlower : RangedMob {
    protected float attackBuffRate = 0.1f;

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

    public void setAttackBuffRate(float rate) {
        attackBuffRate = rate;
    }

    public override bool doTurn() {
        // No buffs are handed out on turns the base logic rejects.
        if (!base.doTurn()) { return false; }
        // The area is a square around pos, with viewDistance as its reach.
        List<BaseObject> objs = world.findObjsInArea(pos, viewDistance, Bomb.ExplodeShape.Square);
        foreach (BaseObject obj in objs) {
            if (obj is Character && obj != this && (obj as Character).Camp == this.Camp) {
                Character character = obj as Character;
                BuffAttack attackBuff = character.addBuff(Buff.BuffType.Attack) as BuffAttack;
                // With the default 0.1, each ally in range gets deltaAttackRate 0.1, applied again
                // on every turn it stays in range.
                attackBuff.deltaAttackRate = attackBuffRate;
                attackBuff.apply();
            }
        }
        return true;
    }

    public override void save(ES2Writer writer) {
        base.save(writer);
        writer.Write(attackBuffRate);
    }

    public override void load(ES2Reader reader) {
        base.load(reader);
        attackBuffRate = reader.Read<float>();
    }
}
