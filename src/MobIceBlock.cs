/*
 * Runs an inert block mob. Every hit against it becomes a single point of non-critical Eat damage,
 * it only passes time on its turns, and it disappears with a sound when killed. Its start time is
 * recorded on Start and persisted.
 */
using UnityEngine;

public class MobIceBlock : Mob {
    private int startTime;
    private int duration;

    protected override void Awake() {
        base.Awake();
        duration = 15000;
    }

    protected override void Start() {
        base.Start();
        startTime = myTime;
    }

    protected override void Update() {
        base.Update();
    }

    public override bool damage(Damage dmg, BaseObject src) {
        dmg.critical = false;
        dmg.type = Damage.DamageType.Eat;
        // Overwriting the damage means each hit counts as one point, whatever its source or
        // whether it was a crit.
        dmg.points = 1;
        return base.damage(dmg, src);
    }

    public override void die(BaseObject killer) {
        AudioManager.Instance.PlaySE("mob_die1");
        // Ends the turn and destroys the GameObject without calling base.die, so the base death
        // handling is skipped.
        endMyTurn();
        Destroy(gameObject);
    }

    public override bool initDesign(ActorDesign design) {
        bool success = base.initDesign(design);
        if (!success) { return success; }
        return success;
    }

    public override bool doTurn() {
        if (!base.doTurn()) { return false; }

        // Spends one TICK and ends the turn, doing nothing else.
        spendTime(Design.TICK);

        endMyTurn();
        return true;
    }

    public override void save(ES2Writer writer) {
        base.save(writer);
        writer.Write(startTime);
    }

    public override void load(ES2Reader reader) {
        base.load(reader);
        startTime = reader.Read<int>();
    }
}
