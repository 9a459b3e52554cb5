/*
 * A base class for boss mobs. On ID creation it seals the level exit; on Start it shows the name
 * panel and guards the exit. On first sight of the hero it shows a boss dialogue if one is set.
 * Dying runs basicBossSlantEffect, which stops the music and plays the boss-slain UI, and
 * subclasses can override that hook. A hologram copy of another character gets scaled-down stats.
 */
using UnityEngine;

public class MobBoss : Mob {

///////////////////////////////////////////////////////////////////////////////////////////////////

	// Dialogue ID that will be shown when hero meet at first time
	protected int bossTalkID = -1;

	public MobBoss()
	{
	}

	public override void CreateID()
	{
		base.CreateID();
		// The level exit stays sealed from the moment the boss gets its ID.
		world.getLevel().sealLevelExit();
	}

	protected override void Start()
	{
		base.Start();
		charHUD.updateNamePanel(displayName, world.getHero().Camp, Camp, false, isPassiveAI());
		charHUD.showNamePanel(); 

		guard(world.getLevel().exit);		// Guard Exit
		// Half resistance to debuffs for every boss.
		debuffResistance = 0.5f;
	}

	protected override void Update()
	{
		base.Update();
	}

	public override void die(BaseObject killer)
	{
		base.die(killer);
		basicBossSlantEffect();
	}

	protected virtual void basicBossSlantEffect()
	{
		SingletonMonoBehaviour<AudioManager>.Instance.StopBGM();
		world.ui.bossSlainEffect();
	}

	protected override void popAiState()
	{
		base.popAiState();
	}

	public override void makeHologramFrom(Character src)
	{
		base.makeHologramFrom(src);
		// Holograms keep 15% of the source's HP and max HP and a quarter of its attack bonus. For
		// example, source HP 200 gives 30. Source HP 3 rounds 0.45 down to 0, which is clamped to
		// 1.
		hp = Mathf.RoundToInt(src.HP * 0.15f);
		setBaseMaxHP(Mathf.RoundToInt(src.MaxHP * 0.15f));
		if (hp < 1)
			hp = 1;
		if (MaxHP < 1)
			setBaseMaxHP(1);
		attackBonus = Mathf.RoundToInt(src.getAttackBonus() * 0.25f);
	}

	protected override int getGuardianTargetsRoomMargin()
	{
		return 1;
	}

	protected override void OnFirstTimeSeeHero()
	{
		base.OnFirstTimeSeeHero();

		// A design-table entry keyed by this object's name overrides any id set through
		// setBossTalk.
		if (Design.BossTalkIds.ContainsKey(name))
			bossTalkID = Design.BossTalkIds[name];
		
		// Only positive ids show a dialogue, so the default -1 means no talk.
		if (bossTalkID > 0)
		{
			Dialogue dlg = world.DialogueMgr.createDialogue(this, bossTalkID);
			if (dlg != null)
				world.ui.showDialogueBubble(this, dlg.DialogueID);
		}
	}

	public void setBossTalk(int talkID)
	{
		bossTalkID = talkID;
	}

	public override void save(ES2Writer writer){
		base.save(writer);
		writer.Write(bossTalkID);
	}

	public override void load(ES2Reader reader){
		base.load(reader);
		bossTalkID = reader.Read<int>();
	}
}
