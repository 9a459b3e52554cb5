using UnityEngine;
using DG.Tweening;
using I2.Loc;

/// <summary>
/// Ranged boss that seals the level exit, guards it and shows a talk bubble on first sight of the
/// hero.
/// </summary>
public class RangedMobBoss : RangedMob
{
    protected int bossTalkID = -1;

    public RangedMobBoss () {
    }

    public override void CreateID ()
    {
        base.CreateID ();

        //level-specific stuff: boss prevents exit in the level it's on.
        world.getLevel().sealLevelExit();
    }

    protected override void Start ()
    {
        base.Start ();

        // Name
        charHUD.updateNamePanel (displayName, world.getHero().Camp, Camp, false, isPassiveAI());
        charHUD.showNamePanel ();

        // Boss:
        // - Guard the exit
        // - Stronger debuf resistance to avoid being easily CC'd
        guard(world.getLevel().exit);
        // Halves the effect of debuffs on the boss.
        debuffResistance = 0.5f;
    }

    protected override void Update ()
    {
        base.Update ();
    }

    public override void die (BaseObject killer)
    {
        base.die (killer);

        basicBossSlantEffect ();
    }

    public override void makeHologramFrom(Character src)
    {
        base.makeHologramFrom (src);
        // Hologram copies take 15% of the source's HP and max HP, clamped to at least 1; e.g.
        // source HP 5 gives round(0.75) = 1.
        hp = Mathf.RoundToInt (src.HP * 0.15f);
        setBaseMaxHP (Mathf.RoundToInt (src.MaxHP * 0.15f));
        if (hp < 1) {
            hp = 1;
        }
        if (MaxHP < 1) {
            setBaseMaxHP(1);
        }

        // Attack bonus is a quarter of the source's.
        attackBonus = Mathf.RoundToInt (src.getAttackBonus () * 0.25f);
    }

    // Boss guards it's target room more agressively to prevent it be used as a escape entrance if the room has an entrance
    protected override int getGuardianTargetsRoomMargin() {
        return 1;
    }

    protected virtual void basicBossSlantEffect() {
        SingletonMonoBehaviour<AudioManager>.Instance.StopBGM (); 

        world.ui.bossSlainEffect();
    }

    protected override void OnFirstTimeSeeHero() {
        base.OnFirstTimeSeeHero();

        // Look up this boss's talk by name.
        if (Design.BossTalkIds.ContainsKey(this.name))
        {
            bossTalkID = Design.BossTalkIds[this.name];
        }

        // Show the talk bubble
        if (bossTalkID > 0) {
            Dialogue dialogue = world.DialogueMgr.createDialogue (this, bossTalkID);
            if (dialogue != null) {
                world.ui.showDialogueBubble (this, dialogue.DialogueID, 1.5f, true);
            }
        }
    }

    public void setBossTalk(int talkID) {
        bossTalkID = talkID;
    }

    public override void save (ES2Writer writer)
    {
        base.save (writer);
        // Written after the base data; load reads it in the same position.
        writer.Write (bossTalkID);
    }
		
    public override void load (ES2Reader reader)
    {
        base.load (reader);
        bossTalkID = reader.Read<int> ();
    }
}
