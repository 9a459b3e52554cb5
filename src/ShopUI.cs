/*
 * Shop panel that lists either a mob's bag items or a vendor's stock as buttons, each bought with
 * the hero's gold. When ads are enabled, one entry can instead be claimed by watching a rewarded
 * video: its click stores the source, item and button, the ad service calls back into this
 * handler, and a short coroutine then transfers the item for free. Every gold refresh updates the
 * panel text and raises the static OnGoldChanged event.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;

public class ShopUI : MonoBehaviour ,IAdEventsHandler{

	public delegate void OnGoldChangedDelegate (int gold);

	public static event OnGoldChangedDelegate OnGoldChanged;

    public Text titleText;
    public GameObject itemButtonPrefab;
    public Button closeButton;

	public List<Item> itemList;
	public Text goldText;
	public GameObject itemsPanel;

	/// <summary>
	/// The item chosen for the ad reward is kept here until the ad's reward callback grants it; only
	/// one of bufferedMob and bufferedItemSeller is non-null at a time.
	/// </summary>
	GameObject bufferedAdsButton;
	Mob bufferedMob;
	ObjectDesc bufferedItemDesc;
	Item bufferedItem;
	InteractItemSeller bufferedItemSeller;

    void Start()
    {
        
    }

    void Update()
    {
    
    }

	void destroyAllItemButtons()
	{
		// Collects the buttons before new ones are added in Show, so only the previous listing is
		// destroyed.
		var itemButtons = itemsPanel.transform.GetComponentsInChildren<Button> ();
		for (int i = itemButtons.Length - 1; i >= 0; i--) {			
			Destroy (itemButtons[i].gameObject);
		}
	}

	void AddRandomGoldRewardByAds(int reward)
	{		

	}

	/// <summary>
	/// Registers this object as the ad event handler so reward, skip and failure callbacks arrive
	/// here.
	/// </summary>
	public void showVideoAds()
	{
		EvlaRixAds.Instance.ShowRewardedVideo(true);
		EvlaRixAds.Instance.SetAdEventsHandler(this);
	}
		

	public void Show(Mob mob)
	{		
		destroyAllItemButtons ();

		int rewardItemIndex = -1;
		// An ad slot exists only with ads enabled, a depth of at least 0 and a non-negative reward
		// index from the mob; otherwise -1 matches no button.
		if (Build.currentFlavour.EnableAds && World.instance.Depth >= 0 && mob.getItemIndexRewardByAds() >= 0) {
			rewardItemIndex = mob.getItemIndexRewardByAds();
		}

		int index = 0;
		foreach (var item in mob.getBagItems()) {
			GameObject g = Instantiate (itemButtonPrefab) as GameObject;
			g.transform.SetParent (itemsPanel.transform, false);

			var button = g.GetComponent<Button> ();

			if(index == rewardItemIndex){
				g.GetComponent<ShopItemButton> ().setup (item, true);

				// The free button is clickable only when a video is ready; otherwise a video is
				// requested and the cost label says it isn't ready.
				button.interactable = EvlaRixAds.Instance.IsRewardVideoReady(true);
				if (!button.interactable) {
					EvlaRixAds.Instance.RequestRewardVideo(true);
				}

				g.GetComponent<ShopItemButton> ().setCostText(button.interactable ? I2.Loc.ScriptLocalization.WatchAdToGetForFree : I2.Loc.ScriptLocalization.VideoAdNotReadyShort);

				button.onClick.AddListener (() => {				
					// Buffers the source and clears the vendor field so the delayed reward grants
					// from this mob only.
					bufferedMob = mob;
					bufferedItemSeller = null;
					bufferedItem = item;
					bufferedAdsButton = g;
					showVideoAds();
				});
				
			}else{
				g.GetComponent<ShopItemButton> ().setup (item, false);

				button.onClick.AddListener (() => {
					// The button is removed only after a successful sale; a failed purchase leaves
					// it in place.
					if (buyItem (mob, item,false)) {
						Destroy (button.gameObject);
					}
				});
			}

			index++;
		}

		gameObject.SetActive (true);
		titleText.text = Design.T(mob.displayName);
		updateGoldText ();
	}

	public void Show(InteractItemSeller vendor)
	{
		destroyAllItemButtons ();
		int rewardItemIndex = -1;
		// Unlike the mob shop, depth must be above 0 here, and getGoldRewardByAds is used as the
		// entry index.
		if (Build.currentFlavour.EnableAds && World.instance.Depth > 0 && vendor.getGoldRewardByAds() >= 0) {
			rewardItemIndex = vendor.getGoldRewardByAds();
		}

		int index = 0;


		foreach (var item in vendor.getItemsForSale()) {
			// One button for each unit of the entry's amount; index advances per entry, so only the
			// first copy of the matching entry becomes an ad button.
			for (int i = 0; i < item.amount; i++) {
				GameObject g = Instantiate (itemButtonPrefab) as GameObject;
				g.transform.SetParent (itemsPanel.transform,false);
				var button = g.GetComponent<Button> ();

				// For example, reward index 1 with amount 3 yields one ad button and then two paid
				// buttons for that entry.
				if (index == rewardItemIndex && i == 0) {
					g.GetComponent<ShopItemButton> ().setup (item, true);

					button.interactable = EvlaRixAds.Instance.IsRewardVideoReady(true);
					if (!button.interactable) {
						EvlaRixAds.Instance.RequestRewardVideo(true);
					}

					g.GetComponent<ShopItemButton> ().setCostText(button.interactable ? I2.Loc.ScriptLocalization.WatchAdToGetForFree : I2.Loc.ScriptLocalization.VideoAdNotReadyShort);

					button.onClick.AddListener (() => {
						bufferedMob = null;
						bufferedItemSeller = vendor;
						bufferedItemDesc = item;
						bufferedAdsButton = g;
						showVideoAds();
					});

				} else {
					g.GetComponent<ShopItemButton> ().setup (item, false);
					
					button.onClick.AddListener (() => {					
						if (buyItem (vendor, item,false)) {
							Destroy (button.gameObject);
						}else{
							
						}
					});
				}
			}

			index++;
		}

		gameObject.SetActive (true);
		titleText.text = vendor.getDisplayName ();
		updateGoldText ();
	}

	//forFree :是否需要金币付款，否则免费拿,ADS，
	bool buyItem(InteractItemSeller owner,ObjectDesc item,bool forFree)
	{
		// On success, the shop label, the world gold counter and the event subscribers all see the
		// new total.
		bool result = owner.sellItem (item, World.instance.getHero (),forFree);
		if (result) {
			updateGoldText ();
			World.instance.ui.updateGoldNum (World.instance.getHero ().Gold);
			Debug.Log ("buy item:" + item.name);
		}
		return result;
	}

	public void Close()
	{
		gameObject.SetActive (false);
	}

	bool buyItem(Mob owner ,Item item,bool forFree)
	{
        bool result = false;
		// A sale is attempted only while the item still belongs to this mob; otherwise false is
		// returned and no gold is refreshed.
		if (item.Owner == owner) {
            result = owner.sellItemInBag(item, World.instance.getHero (),forFree);
			if (result) {
				updateGoldText ();
				World.instance.ui.updateGoldNum (World.instance.getHero ().Gold);
				Debug.Log ("buy item:" + item.name);
			}
		}
        return result;
	}

	void updateGoldText()
	{
		var gold = World.instance.getHero ().Gold;
		// Formats the label as "$" plus the amount, for example "$120", then notifies any
		// OnGoldChanged subscribers.
		goldText.text = "$"+gold;

		if (OnGoldChanged != null) {
			OnGoldChanged (gold);
		}
	}

	/// <summary>
	/// Delays the grant by the given seconds after the ad reports a reward; the ad button is
	/// destroyed only if the free transfer succeeds. The buffer is cleared, so a later callback
	/// grants nothing.
	/// </summary>
	System.Collections.IEnumerator BuyRewardItemDelayed(float delay)
	{
		yield return new WaitForSeconds (delay);

		// The vendor path calls rewardGoldByAds before the free transfer, and the mob path below
		// calls rewardItemByAds.
		if (bufferedItemSeller != null) {
			bufferedItemSeller.rewardGoldByAds ();
			if (buyItem (bufferedItemSeller, bufferedItemDesc,true)) {
				Destroy (bufferedAdsButton.gameObject);
			}
			bufferedItemSeller = null;
		}

		if (bufferedMob != null) {
			bufferedMob.rewardItemByAds ();		
			if (buyItem (bufferedMob, bufferedItem, true)) {
				GLog.debug ("success buy item");
				Destroy (bufferedAdsButton.gameObject);
			} else {
				GLog.debug ("failed to buy item");
			}
			bufferedMob = null;

		}
			
		// Runs even when nothing was buffered, so the gold label is refreshed after every reward
		// callback.
		updateGoldText();
	}

	#region AdEvent:IAdEventsHandler

	public void OnRewardBasedVideoFailedToLoad(string message)
    {
		// A failure to load and a skip both show the same two-second speech bubble over the shop
		// and grant nothing.
		World.instance.effects.speak (this.transform, Design.T(I2.Loc.ScriptLocalization.YouHaveToFinishVideo), true, 2f);
    }

	public void OnRewardBasedVideoRewarded(string placement)
    {
		GLog.debug ("OnRewardBasedVideoRewarded");
		StartCoroutine (BuyRewardItemDelayed(0.3f));
    }

	public void OnRewardBasedVideoSkipped(string message)
    {
		World.instance.effects.speak (this.transform, Design.T(I2.Loc.ScriptLocalization.YouHaveToFinishVideo), true, 2f);
    }

	public void OnRewardBasedVideoClosed(string message)
	{
		
	}

	//成功加载视频，播放视频结束
	public void OnInterstitialFinished()
	{
		// Grants the same reward as OnRewardBasedVideoRewarded; if both callbacks fire, the
		// coroutine runs twice and the second run finds the buffer cleared.
		StartCoroutine (BuyRewardItemDelayed(0.3f));
	}
	#endregion
}
