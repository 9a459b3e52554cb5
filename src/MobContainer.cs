using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mobs hidden in an object (a fake corpse, a box, a toilet); they come out beside it when its
/// Interactable is used or its Damageable is destroyed. "Random" stands for a mob of the depth's
/// spawn list.
/// </summary>
public class MobContainer : MonoBehaviour, IComponentSaver
{
	public const string RandomMobName = "Random";

	protected List<string> mobNames = new List<string>();
	protected BaseObject baseObject;

	void Start()
	{
		baseObject = GetComponent<BaseObject>();
		ItemContainer.whenOpenedOrBroken(this, release);
	}

	public void addMob(string mobName, int count)
	{
		for (int i = 0; i < count; i++)
		{
			mobNames.Add(mobName);
		}
	}

	protected void release(BaseObject src, bool goingAway)
	{
		World world = baseObject.getWorld();
		foreach (string n in mobNames)
		{
			string mobName = n == RandomMobName ? randomMobName(world) : n;
			int cell = world.getLevel().findEmptyCellAround(baseObject.getPos(), goingAway ? baseObject : null);
			Mob mob = world.createMob(mobName, cell, true);
			if (mob != null)
			{
				onMobReleased(mob, src);
			}
		}
		mobNames.Clear();
	}

	protected virtual void onMobReleased(Mob mob, BaseObject src)
	{
	}

	static string randomMobName(World world)
	{
		bool human = world.Depth > 0 && RandomExt.Int(100) >= world.zombieCampChance();
		return Design.getMobSpawnList(world.Depth, human ? Camp.Human : Camp.Zombie, false).spawnOne();
	}

	public void save(ES2Writer writer)
	{
		writer.Write(mobNames.Count);
		foreach (string n in mobNames)
		{
			writer.Write(n);
		}
	}

	public void load(ES2Reader reader)
	{
		mobNames.Clear();
		int count = reader.Read<int>();
		for (int i = 0; i < count; i++)
		{
			mobNames.Add(reader.Read<string>());
		}
	}
}
