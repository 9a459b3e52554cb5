/*
 * A believer mob with two lives. Its first death turns it into a zombie with full HP instead of
 * dying. Its second death tells the linked archbishop, found by stored id, to heal itself and drop
 * this believer from its list.
 */
using UnityEngine;
using I2.Loc;

public class MobBeliever : Mob {

	bool hasTurned = false;
	string archbishopID = "0";

	public MobBeliever()
	{
	}

	protected override void Start()
	{
		base.Start();
	}

	public override bool initDesign(ActorDesign design)
	{
		if (base.initDesign(design))
		{
			// Half of all believers get a different starting sprite.
			if (RandomExt.Float() < 0.5f)
				charSpriteRenderer.sprite = SpriteMgr.I.getSprite("Zombie/npc/human_00");
			return true;
		}
		return false;
	}

	public void SetArchbishop(string id)
	{
		archbishopID = id;
	}

	public override void die(BaseObject killer)
	{
		// Only the second death is real; the first one returns without calling base.die.
		if (hasTurned)
		{
			// Notice Archbishop for restoring his HP
			MobArchbishop mA = ObjRef.FindObj<MobArchbishop>(archbishopID);
			// FindObj yields null once the archbishop is gone, and the believer then just dies.
			if (mA != null)
			{
				mA.Restore10PercentHP();
				mA.RemoveBeliever(ECSID);
			}
			base.die(killer);
		}
		else
		{
			// Setting this first makes the next die call take the real-death branch.
			hasTurned = true;
			charSpriteRenderer.sprite = SpriteMgr.I.getSprite("Zombie/npc/monster_01");
			setCamp(Camp.Zombie);
			// Adds a full MaxHP, bringing the believer back to full health after its first death.
			addHP(MaxHP);
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("zombie_rebirth" + RandomExt.IntRange(1, 2));
		}
	}

	public override void save(ES2Writer writer)
	{
		base.save(writer);
		writer.Write(hasTurned);
		writer.Write(archbishopID);
	}

	public override void load(ES2Reader reader)
	{
		base.load(reader);
		hasTurned = reader.Read<bool>();
		archbishopID = reader.Read<string>();
	}
}
