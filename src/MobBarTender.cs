/*
 * A merchant whose only own behaviour is clearing isKidnapped each time a new ID is created; every
 * other override just forwards to MobMerchant.
 */
using UnityEngine;

public class MobBarTender : MobMerchant
{
    public MobBarTender()
	{
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();
	}

	public override void CreateID()
	{
		base.CreateID();
		isKidnapped = false;
	}

	protected override void doAction()
	{
		base.doAction();
	}

	public override void load(ES2Reader reader)
	{
		base.load(reader);
	}

	public override void save(ES2Writer writer)
	{
		base.save(writer);
	}
}
