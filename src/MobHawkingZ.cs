/*
 * Runs a boss that cannot be hurt, stays passive, and ties its protection quest to a spawned
 * clone. Starting the quest shakes the sprite, creates a "Super Clone" in an empty cell nearby,
 * stores its ID and starts the music. The quest counts as complete once that clone can no longer
 * be found or is dead. The clone ID and the quest flag are saved and loaded in the same order.
 */
using GameSparks.Core;
using UnityEngine;
using DG.Tweening;

public class MobHawkingZ : MobBoss {
    private const string bgmFile = "boss pharaoh";
    private bool questStarted;
    private string cloneId = "0";

    public override void CreateID() {
        base.CreateID();
        assignDialogue(1013);
        charHUD.showNamePanel();
    }

    protected override void OnFirstTimeSeeHero() {
        base.OnFirstTimeSeeHero();
    }

    protected override void doAction() {
        // Forced on every action, so base.doAction never runs in any other state.
        state = MobAiState.Passive;
        base.doAction();
    }

    public override bool isProtectionComplete() {
        // A bad or stale clone ID counts as complete, so the quest cannot stall on a missing
        // clone.
        if (!ObjRef.IsIdValid(cloneId) || ObjRef.FindObj<MobSuperClone>(cloneId) == null) {
            return true;
        }
        MobSuperClone mob = ObjRef.FindObj<MobSuperClone>(cloneId);
        return mob.isDead();
    }

    public override void onQuestStarted() {
        base.onQuestStarted();
        spriteTransform.DOShakeScale(Design.CharActionAnimTime, 0.5f, 2, 30f);
        Mob clone = world.createMob("Super Clone", world.getLevel().findEmptyCellAround(pos), true);
        cloneId = clone.ECSID;
        questStarted = true;
        AudioManager.Instance.PlayBGM(bgmFile);
    }

    public override void onQuestComplete() {
        base.onQuestComplete();
        AudioManager.Instance.StopBGM();
        world.ui.bossSlainEffect();
    }

    public override bool damage(Damage dmg, BaseObject src) {
        // Before the quest starts it speaks a fixed literal string instead of localized text.
        string txt = questStarted ? I2.Loc.ScriptLocalization.ImNotYourTarget : "$taaalk h*9671 LFe &^!!";
        world.effects.speak(transform, txt, true, 2);
        // Returning false without calling base.damage means no hit is passed on to the base damage
        // handling.
        return false;
    }

    public override void save(ES2Writer writer) {
        base.save(writer);
        writer.Write(cloneId);
        writer.Write(questStarted);
    }

    public override void load(ES2Reader reader) {
        base.load(reader);
        cloneId = reader.Read<string>();
        questStarted = reader.Read<bool>();
    }
}
