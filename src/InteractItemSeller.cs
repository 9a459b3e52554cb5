/*
 * Shop interactable that holds a stock list, opens the trade screen when interacted with, sells
 * single units to the hero and offers a one-time gold reward for watching an ad. The reward amount
 * is decided when stock is added and is set to -1 once claimed. The stock and the reward are
 * written after the base data and read back in the same order.
 */
using System.Collections.Generic;
using UnityEngine;

//商品地Pad
public class InteractItemSeller : Interactable
{
    [SerializeField]
    protected List<ObjectDesc> itemsForSale = new List<ObjectDesc>();

    /// <summary>
    /// A negative value means there is no ad reward left to claim.
    /// </summary>
    protected int goldRewardByAds;

    public override void Interact(BaseObject src)
    {
        World.instance.ui.showTradeWith(this);
    }

    public void addItemsForSale(List<ObjectDesc> list)
    {
        itemsForSale.AddRange(list);

        int costAll = 0;
        foreach (ObjectDesc v in list)
        {
            // Sums the design cost once for each entry in the added list only, ignoring entry
            // amounts and earlier stock.
            costAll += Design.Instance.getItemDesign(v.name).cost;
        }
        
        goldRewardByAds = Design.decideRewardItemByAds(list, costAll, true);
    }

    public int getGoldRewardByAds()
    {
        return goldRewardByAds;
    }

    public void rewardGoldByAds()
    {
        goldRewardByAds = -1;
    }

    public List<ObjectDesc> getItemsForSale()
	{
		return itemsForSale;
	}
	
	public string getDisplayName()
	{
		return Design.T(this.GetComponent<BaseObject>().displayName);
    }
	
	public bool sellItem(ObjectDesc item, Character toChar, bool forFree)
	{
		// check if target has enough gold 
		Hero hero = toChar as Hero;
		// toChar must be a Hero; a free sale uses a cost of 0.
		int cost = forFree ? 0 : hero.getItemCost(item.name);
		// Gold is checked before anything changes, so a refused sale leaves both stock and gold as
		// they were.
		if (hero.Gold < cost)
		{
			return false;
		}
		
		// remove item from inventory
		item.amount -= 1;
		
		hero.spendGold(cost);
		
		//world instantiate a new item in src item
		World.instance.createItemInCharBag(item.name, hero, 1);
		
		return true;
	}

	public override void save(ES2Writer writer)
	{
		base.save(writer);
		writer.Write<int>(itemsForSale.Count);
		foreach(ObjectDesc item in itemsForSale)
		{
			writer.Write<ObjectDesc>(item);
		}
		
		writer.Write<int>(goldRewardByAds);
    }
	
	public override void load(ES2Reader reader)
	{
		base.load(reader);
		int itemCount = reader.Read<int>();
		itemsForSale.Clear();
		
		for (int i = 0; i < itemCount; ++i)
		{
			ObjectDesc item = reader.Read<ObjectDesc>();
			itemsForSale.Add(item);
		}
		
		// Saves older than version 1 have no reward field, so goldRewardByAds keeps its current
		// value.
		if (GameRunData.LoadingDataVer >= 1)
        {
            goldRewardByAds = reader.Read<int>();
        }
	}
}
