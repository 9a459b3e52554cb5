using System;
using System.Collections.Generic;
using UnityEngine;

public enum ChestSize
{
	Small = 0,
	Mid = 1,
	Big = 2,
	BaseSupply,
	BaseSupplyMid,
	Trashcan,
}

/// <summary>
/// The kind of item a dropper holds.
/// </summary>
public enum ItemDropCategory
{
	Weapon,
	Armor,
	Potion,
	Bomb,
	Wand,
}

/// <summary>
/// Random loot for the run. Every container kind has a pool of pre-rolled droppers for the current
/// floor; names come from the design data by item class and tier (ItemDesign.tire: 1-based, 0 for
/// every tier). Chips are the Armor items whose name contains "Chip" (their item prefab carries
/// ActivatorChip).
/// </summary>
public class LevelItemGenerator : MonoBehaviour
{
	public const int KindGrass = 0;
	public const int KindTrashcan = 1;
	public const int KindMob = 2;
	public const int KindSmallChest = 3;
	public const int KindMidChest = 4;
	public const int KindBigChest = 5;

	/// <summary>
	/// Per container kind (the Kind* indices), the weights over ItemDropCategory.
	/// </summary>
	public static float[][] ContainerCategoryChances = new float[][]
	{
		new float[] { 1, 1, 6, 2, 0 },
		new float[] { 2, 2, 4, 3, 1 },
		new float[] { 2, 2, 4, 2, 1 },
		new float[] { 2, 2, 4, 3, 1 },
		new float[] { 3, 3, 3, 2, 1 },
		new float[] { 4, 4, 2, 1, 2 },
	};

	static readonly string[] healthEffects = { "hp", "hp%" };
	static readonly string[] powerupEffects = { "attack", "speed", "ac", "stats", "randomAtkAcSpd" };

	int tier = 0;
	List<ItemDropper>[] pools = newPools();

	static List<ItemDropper>[] newPools()
	{
		List<ItemDropper>[] p = new List<ItemDropper>[ContainerCategoryChances.Length];
		for (int i = 0; i < p.Length; i++)
		{
			p[i] = new List<ItemDropper>();
		}
		return p;
	}

	/// <summary>
	/// A new floor: empty pools for the tier of levelIndex.
	/// </summary>
	public void startAddingGlobalDroppers(int levelIndex)
	{
		tier = Design.getLevelTire(levelIndex);
		pools = newPools();
	}

	/// <summary>
	/// Adds num droppers to the pool of the container kind whose chances these are.
	/// </summary>
	public void addTotalDropperNum(float[] categoryChances, int num)
	{
		int kind = Array.IndexOf(ContainerCategoryChances, categoryChances);
		for (int i = 0; i < num && kind >= 0; i++)
		{
			ItemDropper d = newDropper(kind, tier, 1);
			if (d != null)
			{
				pools[kind].Add(d);
			}
		}
	}

	ItemDropper take(int kind, int fallbackTier)
	{
		List<ItemDropper> pool = pools[kind];
		if (pool.Count == 0)
		{
			return newDropper(kind, fallbackTier, 1);
		}
		int i = RandomExt.Int(pool.Count);
		ItemDropper d = pool[i];
		pool.RemoveAt(i);
		return d;
	}

	static ItemDropper newDropper(int kind, int tier, int amount)
	{
		ItemDropCategory category = (ItemDropCategory)RandomExt.chances(ContainerCategoryChances[kind]);
		string name = pick(itemsOf(category, tier));
		return name == null ? null : new ItemDropper(category, name, amount);
	}

	/// <summary>
	/// Cutting high grass: now and then one of the floor's grass droppers, else null.
	/// </summary>
	public ItemDropper highGrassDrop()
	{
		if (pools[KindGrass].Count == 0 || RandomExt.Float() >= 0.25f)
		{
			return null;
		}
		return take(KindGrass, tier);
	}

	public void mobDropRandomItems(int num, int tier, int cell, float rate, Mob mob)
	{
		for (int i = 0; i < num; i++)
		{
			if (RandomExt.Float() >= rate)
			{
				continue;
			}
			ItemDropper d = take(KindMob, tier);
			if (d != null)
			{
				Item item = World.instance.createItemInCell(d.ItemName, cell, d.Amount);
				item.dropAround(cell, false, true, mob);
			}
		}
	}

	/// <summary>
	/// The names a container of that size holds; the count comes from Design.globalItemNumFor*.
	/// </summary>
	public List<string> drawContainerItems(ChestSize size)
	{
		int kind;
		int num;
		switch (size)
		{
			case ChestSize.Mid:
				kind = KindMidChest;
				num = Design.globalItemNumForMidChest();
				break;
			case ChestSize.Big:
				kind = KindBigChest;
				num = Design.globalItemNumForBigChest();
				break;
			case ChestSize.BaseSupply:
				kind = KindSmallChest;
				num = 1 + Design.globalItemNumForSmallChest();
				break;
			case ChestSize.BaseSupplyMid:
				kind = KindMidChest;
				num = 1 + Design.globalItemNumForMidChest();
				break;
			case ChestSize.Trashcan:
				kind = KindTrashcan;
				num = Design.globalItemNumForTrashcan();
				break;
			default:
				kind = KindSmallChest;
				num = Design.globalItemNumForSmallChest();
				break;
		}
		List<string> names = new List<string>();
		addTotalDropperNum(ContainerCategoryChances[kind], num);
		for (int i = 0; i < num; i++)
		{
			ItemDropper d = take(kind, tier);
			if (d != null)
			{
				names.Add(d.ItemName);
			}
		}
		return names;
	}

	public void save(ES2Writer writer)
	{
		writer.Write(tier);
		foreach (List<ItemDropper> pool in pools)
		{
			writer.Write(pool.Count);
			foreach (ItemDropper d in pool)
			{
				d.save(writer);
			}
		}
	}

	public void load(ES2Reader reader)
	{
		tier = reader.Read<int>();
		pools = newPools();
		foreach (List<ItemDropper> pool in pools)
		{
			int count = reader.Read<int>();
			for (int i = 0; i < count; i++)
			{
				ItemDropper d = new ItemDropper(ItemDropCategory.Potion, string.Empty, 0);
				d.load(reader);
				pool.Add(d);
			}
		}
	}

	// ---- drop lists from the design data ----

	/// <summary>
	/// Names of the items whose design matches, of the tier (or every tier); widened to the lower
	/// tiers, then to any tier, when that leaves none.
	/// </summary>
	static List<string> itemsWhere(Func<ItemDesign, bool> match, int tier)
	{
		List<string> exact = new List<string>();
		List<string> lower = new List<string>();
		List<string> any = new List<string>();
		foreach (KeyValuePair<string, ItemDesign> pair in SingletonMonoBehaviour<Design>.Instance.getItemDesignDB())
		{
			ItemDesign d = pair.Value;
			if (d.tire < 0 || !match(d))
			{
				continue;
			}
			any.Add(pair.Key);
			if (d.tire == 0 || d.tire - 1 <= tier)
			{
				lower.Add(pair.Key);
			}
			if (d.tire == 0 || d.tire - 1 == tier || d.tire - 1 == tier - 1)
			{
				exact.Add(pair.Key);
			}
		}
		return exact.Count > 0 ? exact : (lower.Count > 0 ? lower : any);
	}

	static List<string> itemsOf(ItemDropCategory category, int tier)
	{
		switch (category)
		{
			case ItemDropCategory.Weapon:
				return itemsWhere(d => d is WeaponDesign, tier);
			case ItemDropCategory.Armor:
				return itemsWhere(d => d is ArmorDesign, tier);
			case ItemDropCategory.Bomb:
				return itemsWhere(d => d is BombDesign, tier);
			case ItemDropCategory.Wand:
				return itemsWhere(d => d is WandDesign, tier);
			default:
				return itemsWhere(d => d is PotionDesign, tier);
		}
	}

	static string pick(List<string> names)
	{
		return names.Count == 0 ? null : names[RandomExt.Int(names.Count)];
	}

	static ItemDropList dropListOf(List<string> names)
	{
		List<string> parts = new List<string>();
		foreach (string n in names)
		{
			parts.Add(n + ":1");
		}
		return new ItemDropList(string.Join(",", parts));
	}

	public static ItemDropList getHealthPotionDropList(int tier)
	{
		return dropListOf(itemsWhere(d => d is PotionDesign && Array.IndexOf(healthEffects, (d as PotionDesign).effect) >= 0, tier));
	}

	public static ItemDropList getPowerupPotionDropList(int tier)
	{
		return dropListOf(itemsWhere(d => d is PotionDesign && Array.IndexOf(powerupEffects, (d as PotionDesign).effect) >= 0, tier));
	}

	public static string dropPowerupPotion(int tier)
	{
		return getPowerupPotionDropList(tier).dropOne();
	}

	public static string dropWeapon(int tier)
	{
		return pick(itemsOf(ItemDropCategory.Weapon, tier));
	}

	public static string dropChip(int tier)
	{
		return pick(itemsWhere(d => d is ArmorDesign && d.name.Contains("Chip"), tier));
	}

	public static string getRandomPotionTypeName(int tier)
	{
		return pick(itemsOf(ItemDropCategory.Potion, tier));
	}

	/// <summary>
	/// With probability rate, a random item of the current tier at or around the cell; else null.
	/// </summary>
	public static Item tryToDropRandom(int cell, float rate, Item from)
	{
		if (RandomExt.Float() >= rate)
		{
			return null;
		}
		ItemDropper d = newDropper(KindTrashcan, Design.CurrentTire(), 1);
		if (d == null)
		{
			return null;
		}
		Item item = World.instance.createItemInCell(d.ItemName, cell, d.Amount);
		item.dropAround(cell, false, true, from);
		return item;
	}
}
