/*
 * An ATM mob that holds a random count of gold bunches, picked when its design loads. deposite
 * pays out one bunch at a time and lowers that count. On death, any bunches still held are
 * scattered around its cell, and a tier-scaled number of police officers is summoned nearby. The
 * officer mob's name depends on the hero's camp.
 */
using UnityEngine;

public class MobATM : Mob {
	int moneyBunchNum = 0;

	public MobATM()
	{
	}

	public override bool initDesign(ActorDesign design)
	{
		if (!base.initDesign(design))
			return false;

		MobDesign mDes = design as MobDesign;
		if (mDes != null)
		{
			// Only set when the design is a MobDesign; otherwise the count stays at 0, and death
			// drops no gold.
			moneyBunchNum = RandomExt.IntRange(2, 4);
		}

		return true;
	}

	/// <summary>
	/// Each call spends one of the bunches that dropItems would otherwise scatter on death.
	/// </summary>
	public void deposite()
	{
		Gold g = world.createItemInCell(Design.GoldName, pos) as Gold;
		g.setAmountType(this, (Gold.AmountType)RandomExt.IntRange(1, 2));
		g.dropAround(pos, false, true, null);
		--moneyBunchNum;
	}

	protected override void dropItems(bool hasFlesh)
	{
		// A count of zero or below makes this loop drop nothing.
		for (int i = 0; i < moneyBunchNum; ++i)
		{
			Gold g = world.createItemInCell(Design.GoldName, pos) as Gold;
			g.setAmountType(this, (Gold.AmountType)RandomExt.IntRange(1, 2));
			g.dropAround(pos, false, true, this);
		}

		string policeOfficerName = "Police Officer";
		if (world.getHero().Camp == Camp.Human)
			policeOfficerName = "Polize Offizz";
		
		// Integer division: at tier 3 this is 1 + 3/2 + 3 = 1 + 1 + 3 = 5 officers.
		int calledPoliceOfficerNum = 1 + Design.CurrentTire() / 2 + Design.CurrentTire();
	
		for (int i = 0; i < calledPoliceOfficerNum; ++i)
		{
			world.createMob(policeOfficerName, world.getLevel().findPassableCellAround(pos));
		}
	}

	public override void save(ES2Writer writer){
		base.save(writer);
		// Written after the base data; load must read it back at the same position.
		writer.Write(moneyBunchNum);
	}

	public override void load(ES2Reader reader){
		base.load(reader);
		moneyBunchNum = reader.Read<int>();
	}
}
