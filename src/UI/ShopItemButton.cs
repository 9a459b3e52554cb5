using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One item in the shop: icon, name and cost. An ad reward item shows the text of setCostText
/// instead of a cost.
/// </summary>
public class ShopItemButton : MonoBehaviour
{
	public Image icon;
	public Text nameText;
	public Text costText;

	public void setup(Item item, bool isAdReward)
	{
		show(item.name, Design.T(item.displayName), item.getSpriteRenderer().sprite, isAdReward);
	}

	public void setup(ObjectDesc item, bool isAdReward)
	{
		ItemDesign design = Design.Instance.getItemDesign(item.name);
		show(item.name, Design.T(item.name), Resources.Load<Sprite>(design.sprite), isAdReward);
	}

	public void setCostText(string text)
	{
		costText.text = text;
	}

	void show(string itemName, string title, Sprite sprite, bool isAdReward)
	{
		gameObject.name = "Buy " + itemName;
		if (icon)
		{
			icon.sprite = sprite;
		}
		nameText.text = title;
		costText.text = isAdReward ? string.Empty : "$" + World.instance.getHero().getItemCost(itemName);
	}
}
