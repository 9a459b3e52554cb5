/*
 * Tests trading: buying from a vendor object, refusals for lack of gold or of a ready ad, buying
 * from a merchant mob through its dialogue, selling by throwing equipment at a merchant, the one
 * free offer after a watched ad, and a merchant placed by floor generation. Helpers create the
 * vendor or merchant beside the hero's start, turn a cell into a tap command and throw the first
 * bag slot. Assertions read both game objects (gold, bag, stock amounts) and the text from show(),
 * where a label and its value form one line and the next label follows after NL.
 */
using System;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

namespace Game.Tests
{
	public class ShopTests
	{
		static readonly string NL = Environment.NewLine;

		static InteractItemSeller vendorAt(Session s, int x, int y)
		{
			return s.world.createVendorECS(s.world.getLevel().point2Cell(x, y)).GetComponent<InteractItemSeller>();
		}

		static Mob merchantAt(Session s, string name, int x, int y)
		{
			Mob m = s.world.createMob(name, x, y);
			m.assignDialogue(1004);
			return m;
		}

		static string tapAt(Session s, BaseObject o)
		{
			int w = s.world.getLevel().width();
			// A cell index becomes x = index % width and y = index / width; with width 20, cell 45
			// is tapped as '5 2'.
			return "tap " + o.getPos() % w + " " + o.getPos() / w;
		}

		static void throwSlot1At(Session s, BaseObject target)
		{
			s.execute("click BagButton");
			s.execute("click Slot1");
			// Button2 on the selected slot throws it, and the tap picks the target's cell.
			s.execute("click Button2");
			s.execute(tapAt(s, target));
		}

		// Items compare by turn order (TurnBasedUnit is IComparable), so a bag is searched by reference.
		static bool holds(Character ch, Item item)
		{
			return ch.getBagItems().Any(i => ReferenceEquals(i, item));
		}

		static bool inBag(Character ch, string item)
		{
			return ch.getBagItems().Any(i => i.name == item);
		}

		[Fact]
		public void buyingFromAVendorMovesTheItemIntoTheBagAndLowersTheGold()
		{
			Session s = Play.newGame(1);
			InteractItemSeller vendor = vendorAt(s, 5, 4);
			// The same ObjectDesc is read again after the purchase, so its amount must show the
			// sale.
			ObjectDesc stock = vendor.getItemsForSale().First(d => d.amount > 0);
			int amount = stock.amount;
			// The hero gets the price plus 7, so exactly 7 remains after one purchase.
			s.hero.addGold(s.hero.getItemCost(stock.name) + 7, false);

			s.execute("tap 5 4");
			string screen = s.show();
			Assert.Contains("ShopTitleText: Vendor", screen);
			// Every entry with stock left must be listed with its name and price.
			foreach (ObjectDesc d in vendor.getItemsForSale().Where(d => d.amount > 0))
			{
				Assert.Contains("ItemNameText: " + d.name + NL + "ItemCostText: $" + s.hero.getItemCost(d.name), screen);
			}

			s.execute("click Buy " + stock.name);
			Assert.True(inBag(s.hero, stock.name));
			Assert.Equal(amount - 1, stock.amount);
			screen = s.show();
			Assert.Contains("GoldText: $7" + NL, screen);
			Assert.Contains("ShopGoldText: $7" + NL, screen);

			s.execute("click ShopPanel/CloseButton");
			Assert.DoesNotContain("ShopTitleText", s.show());
			Play.noErrors();
		}

		[Fact]
		public void aVendorRefusesASaleWithoutEnoughGold()
		{
			Session s = Play.newGame(1);
			InteractItemSeller vendor = vendorAt(s, 5, 4);
			ObjectDesc stock = vendor.getItemsForSale().First(d => d.amount > 0);
			int amount = stock.amount;
			// One gold short of the price: the sale must not go through, and the gold, stock and
			// listing stay as they were.
			s.hero.addGold(s.hero.getItemCost(stock.name) - 1, false);

			s.execute("tap 5 4");
			s.execute("click Buy " + stock.name);
			Assert.False(inBag(s.hero, stock.name));
			Assert.Equal(amount, stock.amount);
			Assert.Equal(s.hero.getItemCost(stock.name) - 1, s.hero.Gold);
			Assert.Contains("ItemNameText: " + stock.name + NL, s.show());
			Play.noErrors();
		}

		[Fact]
		public void aMerchantTradesThroughItsDialogueForGold()
		{
			Session s = Play.newGame(3);
			Mob peppa = merchantAt(s, "Peppa", 5, 4);
			// The Where overload with an index skips the bag slot kept for the ad reward, so ware
			// is a priced item.
			Item ware = peppa.getBagItems().Where((it, i) => i != peppa.getItemIndexRewardByAds()).First();
			int cost = s.hero.getItemCost(ware.name);

			s.execute("tap 5 4");
			Assert.Contains("Choice1: Show me.", s.show());
			s.execute("click Choice1");
			string screen = s.show();
			Assert.Contains("ShopTitleText: Peppa", screen);
			Assert.Contains("ItemNameText: " + ware.name + NL + "ItemCostText: $" + cost, screen);

			// With no gold, the first Buy fails and the ware stays in Peppa's bag; after cost + 3
			// is added, the second succeeds, leaving 3.
			s.execute("click Buy " + ware.name);
			Assert.True(holds(peppa, ware));
			Assert.False(inBag(s.hero, ware.name));

			s.hero.addGold(cost + 3, false);
			s.execute("click Buy " + ware.name);
			Assert.False(holds(peppa, ware));
			Assert.True(holds(s.hero, ware));
			Assert.Equal(3, s.hero.Gold);
			Assert.Contains("ShopGoldText: $3" + NL, s.show());
			Play.noErrors();
		}

		[Fact]
		public void throwingEquipmentAtASameCampMerchantSellsItForGold()
		{
			Session s = Play.newGame(1);
			Mob george = s.world.createMob("George", 3, 5);
			Mob peppa = s.world.createMob("Peppa", 5, 4);
			Item first = s.world.createItemInCharBag("Leather Jacket", s.hero, 1);
			// Two jackets: the throw at George uses one and the throw at Peppa the other, so none
			// is left at the end.
			s.world.createItemInCharBag("Leather Jacket", s.hero, 1);
			// A third of the cost, halved in a build with ads (Gold.setGoldAmount).
			int pay = Mathf.Max(1, Mathf.RoundToInt(first.getItemDesign().cost * 0.33f) / 2);

			// A zombie merchant does not buy from a human hero: the jacket only lands.
			throwSlot1At(s, george);
			Assert.False(holds(s.hero, first));
			// The jacket thrown at George lies on the floor with no owner, and no Gold object was
			// made.
			Assert.True(first != null && first.Owner == null);
			Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(Gold)));

			throwSlot1At(s, peppa);
			Assert.False(inBag(s.hero, "Leather Jacket"));
			Assert.Contains("SpeechBubble: Thank you!", s.show());
			// Single fails the test unless exactly one Gold object exists; tapping its cell picks
			// up the payment.
			Gold gold = (Gold)UnityEngine.Object.FindObjectsOfType(typeof(Gold)).Single();
			s.execute(tapAt(s, gold));
			// With a cost of 30, RoundToInt(9.9) = 10, halved by integer division to 5; a cost of
			// 3 gives 1 / 2 = 0, raised to 1 by Max.
			Assert.Equal(pay, s.hero.Gold);
			Assert.Contains("GoldText: $" + pay + NL, s.show());
			Play.noErrors();
		}

		[Fact]
		public void theFreeItemByAdIsRefusedWhenNoAdIsReady()
		{
			Session s = Play.newGame(3);
			Mob peppa = merchantAt(s, "Peppa", 5, 4);
			int index = peppa.getItemIndexRewardByAds();
			// This merchant must hold an ad-reward slot.
			Assert.True(index >= 0);
			Item free = peppa.getBagItems()[index];

			s.execute("tap 5 4");
			s.execute("click Choice1");
			Assert.Contains("ItemNameText: " + free.name + NL + "ItemCostText: Not ready", s.show());
			// Without a ready ad the Buy button is not interactable, and calling showVideoAds
			// directly still gives nothing: the item stays with Peppa and gold stays 0.
			Assert.Equal("Buy " + free.name + " is not interactable", s.execute("click Buy " + free.name));
			s.world.ui.shopUI.showVideoAds();
			s.execute("wait 1");
			Assert.True(holds(peppa, free));
			Assert.False(inBag(s.hero, free.name));
			Assert.Equal(0, s.hero.Gold);
			Play.noErrors();
		}

		[Fact]
		public void aWatchedAdGivesTheVendorsOfferOnceForFree()
		{
			// Seed 9: the vendor made on floor 1 offers an entry in stock for an ad.
			Session s = Play.newGame(9);
			s.execute("tap 8 4");
			s.execute("tap 9 4");
			s.execute("tap 13 4");
			Assert.Equal(1, s.world.Depth);
			Level l = s.world.getLevel();
			// The vendor goes on the first passable, empty neighbour of the hero; First throws if
			// none qualifies.
			int cell = l.getNeighbours8().Select(n => s.hero.getPos() + n).First(c => l.map[c].passable && s.world.getBaseObjectsInCell(c).Count == 0);
			InteractItemSeller vendor = s.world.createVendorECS(cell).GetComponent<InteractItemSeller>();
			// getGoldRewardByAds serves as an index into the stock list to find the offer.
			ObjectDesc offer = vendor.getItemsForSale()[vendor.getGoldRewardByAds()];
			// Two units of the offer: one for a video, the other for its price.
			offer.amount = 2;

			// Only a test makes an ad ready: then the video is watched and the item comes free.
			try
			{
				Advertisement.SetReadyForTest(true);
				s.execute(tapAt(s, vendor.GetComponent<BaseObject>()));
				string screen = s.show();
				// With an ad ready, the same offer is listed twice: once as a free video, once at
				// its price.
				Assert.Contains("ItemNameText: " + offer.name + NL + "ItemCostText: Watch a video: free", screen);
				Assert.Contains("ItemNameText: " + offer.name + NL + "ItemCostText: $" + s.hero.getItemCost(offer.name), screen);
				s.execute("click Buy " + offer.name);
				s.execute("wait 1");
				Assert.True(inBag(s.hero, offer.name));
				// One of the two units is gone and gold is still 0, so the item came free.
				Assert.Equal(1, offer.amount);
				Assert.Equal(0, s.hero.Gold);

				// The interstitial's finish coming after the reward gives nothing more.
				s.world.ui.shopUI.OnInterstitialFinished();
				s.execute("wait 1");
				Assert.Equal(1, offer.amount);

				s.execute("click ShopPanel/CloseButton");
				s.execute(tapAt(s, vendor.GetComponent<BaseObject>()));
				// After closing and reopening, the video row is gone: the free offer is given
				// once.
				Assert.Contains("ShopTitleText: Vendor", s.show());
				Assert.DoesNotContain("Watch a video", s.show());
			}
			finally
			{
				// Resetting in finally keeps a failed assertion from leaving an ad ready for the
				// next test.
				Advertisement.SetReadyForTest(false);
			}
			Play.noErrors();
		}

		[Fact]
		public void aMobsDropListTakesInAnEmptyListAndThenItsItems()
		{
			Session s = Play.newGame(1);
			Mob m = s.world.createMob("Zombie", 5, 4);
			// An empty drop list added first must not stop the next list's Fruit:1 from filling
			// the bag.
			m.addToDropList(new ItemDropList());
			m.addToDropList(new ItemDropList("Fruit:1"));
			m.createBagItemsFromDropList();
			Assert.True(inBag(m, "Fruit"));
			Play.noErrors();
		}

		[Fact]
		public void aMerchantStandsOnAFloorAndTradesThroughItsDialogue()
		{
			// Seed 389: floor 1 places Peppa in the entrance room.
			Session s = Play.newGame(389);
			s.execute("tap 8 4");
			s.execute("tap 9 4");
			s.execute("tap 13 4");
			// Single requires exactly one MobMerchant on the floor.
			Mob merchant = (Mob)UnityEngine.Object.FindObjectsOfType(typeof(MobMerchant)).Single();
			Assert.Contains("P Peppa (", s.show());

			s.execute(tapAt(s, merchant));
			Assert.Contains("SpeakerText: Peppa" + NL + "DialogueText: I picked up some stuff down here. Want to see?", s.show());
			s.execute("click Choice1");
			string screen = s.show();
			Assert.Contains("ShopTitleText: Peppa", screen);
			// The bag must not be empty, so the loop below has something to check.
			Assert.NotEmpty(merchant.getBagItems());
			foreach (Item ware in merchant.getBagItems())
			{
				Assert.Contains("ItemNameText: " + ware.name + NL, screen);
			}
			Play.noErrors();
		}
	}
}
