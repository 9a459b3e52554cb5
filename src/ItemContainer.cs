using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loot inside a chest, corpse, trash can, box or wax figure; the items spill around the object when
/// its Interactable is used or its Damageable is destroyed. size is set on the prefab (Small when
/// absent) or by Create(size).
/// </summary>
public class ItemContainer : MonoBehaviour, IComponentSaver
{
	public ChestSize size = ChestSize.Small;

	protected List<string> itemNames = new List<string>();
	protected List<int> amounts = new List<int>();

	BaseObject baseObject;

	void Start()
	{
		baseObject = GetComponent<BaseObject>();
		whenOpenedOrBroken(this, (src, goingAway) => spill(goingAway));
	}

	/// <summary>
	/// Calls release(user, whether the object goes away after opening) when c's Interactable is used,
	/// and release(null, true) when its Damageable is destroyed.
	/// </summary>
	public static void whenOpenedOrBroken(Component c, System.Action<BaseObject, bool> release)
	{
		Interactable interactable = c.GetComponent<Interactable>();
		if (interactable != null)
		{
			interactable.OnInteract += src =>
			{
				InteractOpenable openable = c.GetComponent<InteractOpenable>();
				release(src, openable != null && openable.WillDestroyAfterOpen());
				return true;
			};
		}
		Damageable damageable = c.GetComponent<Damageable>();
		if (damageable != null)
		{
			damageable.WillDie += () => release(null, true);
		}
	}

	public void Create(ChestSize chestSize)
	{
		size = chestSize;
		Create();
	}

	/// <summary>
	/// Items from the level's item generator for the size, plus gold for most sizes.
	/// </summary>
	public void Create()
	{
		itemNames.Clear();
		amounts.Clear();
		foreach (string n in World.instance.itemGenerator.drawContainerItems(size))
		{
			itemNames.Add(n);
			amounts.Add(1);
		}

		Gold.AmountType goldType = Gold.AmountType.small;
		float goldChance = 0.3f;
		if (size == ChestSize.Mid)
		{
			goldType = Gold.AmountType.mid;
			goldChance = 0.5f;
		}
		else if (size == ChestSize.Big)
		{
			goldType = Gold.AmountType.big;
			goldChance = 1f;
		}
		else if (size == ChestSize.BaseSupply || size == ChestSize.BaseSupplyMid)
		{
			goldChance = 0;
		}
		if (RandomExt.Float() < goldChance)
		{
			itemNames.Add(Design.GoldName);
			amounts.Add(Gold.generateGoldAmount(null, goldType));
		}
	}

	/// <summary>
	/// Items land around the object; on its own cell only when it is about to disappear.
	/// </summary>
	void spill(bool goingAway)
	{
		World world = baseObject.getWorld();
		int cell = baseObject.getPos();
		for (int i = 0; i < itemNames.Count; i++)
		{
			Item item = world.createItemInCell(itemNames[i], cell, 1);
			if (item is Gold)
			{
				(item as Gold).setGoldAmount(amounts[i]);
			}
			item.dropAround(cell, false, true, goingAway ? baseObject : null);
		}
		if (itemNames.Count > 0)
		{
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("itemDrop" + RandomExt.IntRange(1, 2));
		}
		itemNames.Clear();
		amounts.Clear();
	}

	public void save(ES2Writer writer)
	{
		writer.Write(itemNames.Count);
		for (int i = 0; i < itemNames.Count; i++)
		{
			writer.Write(itemNames[i]);
			writer.Write(amounts[i]);
		}
	}

	public void load(ES2Reader reader)
	{
		itemNames.Clear();
		amounts.Clear();
		int count = reader.Read<int>();
		for (int i = 0; i < count; i++)
		{
			itemNames.Add(reader.Read<string>());
			amounts.Add(reader.Read<int>());
		}
	}
}
