/*
 * A temporary body mob that starts in Pet state and has a lifetime of 20000 time units. Every
 * spendTime call subtracts from that lifetime. Once it reaches zero, its next action removes it
 * with blood and a death sound instead of acting.
 */
using UnityEngine;

public class MobDeadbody : Mob, IAttractive {
	int lifeTime = 0;
	public MobDeadbody()
	{
	}

	protected override void Start()
	{
		base.Start();
		state = MobAiState.Pet;
	}

	protected override void Update()
	{
		base.Update();
	}

	public override bool initDesign(ActorDesign design)
	{
		if (!base.initDesign(design))
			return false;

		// Set only when the base design loads; a failed init leaves it at 0, which expires on the
		// first action.
		lifeTime = 20000;
		return true;
	}

	public override void spendTime(int time)
	{
		// Counts down by the same time the base class spends, so waiting or acting both age the
		// body.
		lifeTime -= time;
		base.spendTime(time);
	}

	protected override void doAction()
	{
		if (lifeTime <= 0)
		{
			// Removes it through actorDie instead of die.
			actorDie();
			world.createBlood(transform, bioType);
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("mob_die1");
		}
		else
			base.doAction();
	}

	public override void save(ES2Writer writer)
	{
		base.save(writer);
		writer.Write(lifeTime);
	}

	public override void load(ES2Reader reader)
	{
		base.load(reader);
		lifeTime = reader.Read<int>();
	}
}
