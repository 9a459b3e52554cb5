/*
 * A ranged plant that, after each successful base turn, gives every other character of its own
 * camp within its view distance an attack buff at attackBuffRate. The rate defaults to 0.12, can
 * be changed through setAttackBuffRate, and is saved as a float.
 */
using UnityEngine;

public class MobGiantFlower : RangedMob {

    protected float attackBuffRate = 0.12f;

    public MobGiantFlower() : base()
	{
	}

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();
	}

	public override bool initDesign(ActorDesign design)
	{
		if (!base.initDesign(design))
			return false;
		
		MobDesign mDes = design as MobDesign;

		if (mDes != null)
		{
		}

		return true;
	}

    public void setAttackBuffRate(float rate) {
        attackBuffRate = rate;
    }

	public override bool doTurn()
	{
		// When the base turn fails, no buffs go out that turn.
		if (!base.doTurn())
			return false;

		// A square area of side 2 × viewDistance + 1 cells around the flower.
		var objects = world.findObjsInArea(pos, viewDistance, Bomb.ExplodeShape.Square);
		foreach (var obj in objects)
		{
			// Skips itself, so a lone flower buffs nobody.
			if (obj is Character && obj != this && (obj as Character).Camp == Camp)
			{
				// Buffs are reapplied on every successful turn; their duration is left to
				// BuffAttack's defaults.
				var buff = (obj as Character).addBuff(Buff.BuffType.Attack) as BuffAttack;
				buff.deltaAttackRate = attackBuffRate;
				buff.apply();
			}
		}

		return true;
	}

	public override void save(ES2Writer writer)
	{
		base.save(writer);
        writer.Write(attackBuffRate);
    }

	public override void load(ES2Reader reader)
	{
		base.load(reader);
        // Read as a float, matching the write order after the base data.
        attackBuffRate = reader.Read<float>();
    }
}
