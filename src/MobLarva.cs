/*
 * Runs a larva that grows into its next form after enough time has been spent. Every spendTime
 * call deducts from a budget of 5000 set in initDesign. The first action after the budget reaches
 * zero calls turnForm instead of the normal behaviour and sets the new mob to hunt.
 */
using UnityEngine;

public class MobLarva : Mob {
    public MobQueen myQueen;
    private int growTime;

    protected override void Start() {
        base.Start();
    }

    protected override void Update() {
        base.Update();
    }

    public override bool initDesign(ActorDesign design) {
        bool success = base.initDesign(design);
        if (!success) { return success; }
        growTime = 5000;
        return success;
    }

    public override void spendTime(int time) {
        growTime -= time;
        // Deducted before the base spends the time; five spends of 1000 bring it to 0.
        base.spendTime(time);
    }

    protected override void doAction() {
        if (growTime <= 0) {
            Mob mob = turnForm(false);
            mob.state = MobAiState.Hunting;
            // The base action is skipped once it has changed form.
            return;
        }
        base.doAction();
    }

    public override void save(ES2Writer writer) {
        base.save(writer);
        writer.Write(growTime);
    }

    public override void load(ES2Reader reader) {
        base.load(reader);
        growTime = reader.Read<int>();
    }
}
