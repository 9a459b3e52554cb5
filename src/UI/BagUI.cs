using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Bag and shortcut slots, plus the banner shown while the player picks a target cell for a throw
/// or a cast.
/// </summary>
public class BagUI : MonoBehaviour
{
	// Bag slots and shortcut slots (ItemSlot.isShortcutSlot); each kind is filled from the first item.
	public ItemSlot[] slots = new ItemSlot[0];
	public GameObject chooseCellBanner;
	public Text chooseCellText;
	public Button cancelButton;

	void Awake()
	{
		if (cancelButton)
		{
			cancelButton.onClick.AddListener(cancelChooseCell);
		}
	}

	/// <summary>
	/// The next tap on the map picks the cell; every panel is closed so that tap reaches the hero.
	/// </summary>
	public static void chooseCell(Item item, string prompt, CellHandleType type, bool fromShortcut = false)
	{
		World world = World.instance;
		world.ui.closeBagPanel();
		world.getHero().prepareToSelectCell(item, type);
		world.bagUI.showBanner(prompt);
	}

	public static void playOkSound()
	{
		AudioManager.Instance.PlaySE("pickup_item");
	}

	public static void playNoSound()
	{
		AudioManager.Instance.PlaySE("door_locked2");
	}

	public void updateSlots(List<Item> items)
	{
		int bagIndex = 0;
		int shortcutIndex = 0;
		foreach (ItemSlot slot in slots)
		{
			slot.clearItem();
			int index = slot.isShortcutSlot ? shortcutIndex++ : bagIndex++;
			if (index < items.Count)
			{
				slot.putItem(items[index], slot.isShortcutSlot);
			}
		}
	}

	public void playFirstItemAnim()
	{
		if (slots.Length > 0)
		{
			slots[0].transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0.3f), 0.3f, 2, 1f);
		}
	}

	public void finishedChooseCell()
	{
		if (chooseCellBanner)
		{
			chooseCellBanner.SetActive(false);
		}
	}

	void showBanner(string prompt)
	{
		if (chooseCellText)
		{
			chooseCellText.text = prompt;
		}
		if (chooseCellBanner)
		{
			chooseCellBanner.SetActive(true);
		}
	}

	void cancelChooseCell()
	{
		World.instance.getHero().cancelSelectCell();
		finishedChooseCell();
	}
}
