/*
 * Tests objects in a level: chests, trash cans and corpses and how many items they spill, a chest
 * locked behind ads, an ATM, flesh for a zombie hero, fake and trap chests, a slot machine and a
 * sign. itemsAround collects items on a cell and its eight neighbours. mobsNamed scans every cell
 * for mobs with a given name. Objects are used by tapping their cell from next to them or by
 * calling Interact directly, with short waits between steps.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Host;
using Xunit;

namespace Game.Tests
{
	public class ObjectsTests
	{
		static List<Item> itemsAround(World w, int cell)
		{
			Level l = w.getLevel();
			List<Item> items = new List<Item>();
			// Concat with 0 adds the centre cell itself to the eight neighbour offsets.
			foreach (int n in l.getNeighbours8().Concat(new[] { 0 }))
			{
				items.AddRange(w.getItemsAtPos(cell + n) ?? new List<Item>());
			}
			return items;
		}

		static List<Mob> mobsNamed(World w, string name)
		{
			List<Mob> mobs = new List<Mob>();
			for (int c = 0; c < w.getLevel().length(); c++)
			{
				mobs.AddRange(w.getBaseObjectsInCell(c).OfType<Mob>().Where(m => m.name == name));
			}
			return mobs;
		}

		[Fact]
		public void openingABaseChestPutsItsItemsAroundIt()
		{
			var s = Play.newGame(1);
			Assert.DoesNotContain("\n* ", s.show());
			s.execute("tap 2 6");
			string screen = s.show();
			Level l = s.world.getLevel();
			int chest = l.point2Cell(2, 6);
			List<Item> items = itemsAround(s.world, chest);
			Assert.NotEmpty(items);
			foreach (Item item in items)
			{
				Assert.True(l.adjacent(chest, item.getPos()));
				// Each spilled item is listed on screen as "* name (" followed by its position.
				Assert.Contains("* " + item.name + " (", screen);
			}
			Assert.Equal("supply_chest_opened", s.world.getBaseObjectsInCell(chest)[0].GetComponentInChildren<UnityEngine.SpriteRenderer>().sprite.name);

			// Tapping the opened chest again spills nothing more.
			s.execute("tap 2 6");
			Assert.Equal(items.Count, itemsAround(s.world, chest).Count);
			Play.noErrors();
		}

		[Fact]
		public void containerItemCountFollowsItsSize()
		{
			var s = Play.newGame(2);
			World w = s.world;
			int cell = w.getLevel().point2Cell(5, 4);
			// Each entry gives a maker, the range of non-gold item counts, whether gold must
			// appear (gold), and whether it must not (noGold).
			var kinds = new (System.Func<BaseObject> create, int min, int max, bool gold, bool noGold)[]
			{
				(() => w.createChestECS(cell, ChestSize.Small), 0, 1, false, false),
				(() => w.createChestECS(cell, ChestSize.Mid), 0, 2, false, false),
				(() => w.createChestECS(cell, ChestSize.Big), 1, 2, true, false),
				(() => w.createChestECS(cell, ChestSize.BaseSupply), 1, 2, false, true),
				(() => w.createTrashCanECS(cell), 0, 3, false, false),
				(() => w.createCorpseECS(cell, ChestSize.Mid), 0, 2, false, false),
			};
			foreach (var kind in kinds)
			{
				HashSet<int> counts = new HashSet<int>();
				// 60 rolls per kind; at most one Gold may appear each time, with gold forcing one
				// and noGold forbidding it.
				for (int i = 0; i < 60; i++)
				{
					BaseObject obj = kind.create();
					// Short waits let the new object start, and let the Destroy call (which Unity
					// carries out at the end of a frame) remove the old one before the next roll
					// in the same cell.
					s.execute("wait 0.02");
					obj.GetComponent<Interactable>().Interact(s.hero);
					List<Item> items = itemsAround(w, cell);
					int golds = items.Count(it => it is Gold);
					counts.Add(items.Count - golds);
					Assert.True(golds <= 1 && (!kind.gold || golds == 1) && (!kind.noGold || golds == 0), obj.name + " gold " + golds);
					foreach (Item it in items)
					{
						w.removeItem(it);
						it.DestroyGO();
					}
					UnityEngine.Object.Destroy(obj.gameObject);
					s.execute("wait 0.02");
				}
				// The counts seen must be exactly min to max, so every count turns up and none
				// outside the range; Big, for example, must give both 1 and 2.
				Assert.Equal(Enumerable.Range(kind.min, kind.max - kind.min + 1), counts.OrderBy(c => c));
			}
			Play.noErrors();
		}

		[Fact]
		public void adLockedChestOpensOnTheThirdTry()
		{
			var s = Play.newGame(1);
			Level l = s.world.getLevel();
			int chest = l.point2Cell(2, 6);
			s.world.getBaseObjectsInCell(chest)[0].GetComponent<InteractOpenable>().LockByAds();

			s.execute("tap 2 6");
			Assert.Contains("SpeechBubble: The video is not ready yet.", s.show());
			s.execute("wait 1");
			s.execute("tap 2 6");
			s.execute("wait 1");
			// The second try after the refusal still opens nothing; the third does.
			Assert.Empty(itemsAround(s.world, chest));

			s.execute("tap 2 6");
			s.execute("wait 1");
			Assert.NotEmpty(itemsAround(s.world, chest));
			Play.noErrors();
		}

		[Fact]
		public void brokenAtmDropsItsCashAndCallsThePolice()
		{
			var s = Play.newGame(1);
			World w = s.world;
			int cell = w.getLevel().point2Cell(4, 4);
			BaseObject atm = w.createDamageableObjATM(cell);
			w.createItemInCharBag("Credit Card", s.hero, 1);
			s.execute("click BagButton");
			s.execute("click Slot1");
			// Button2, then a tap on (4,4), applies the card to the ATM; that yields one Gold and
			// takes the card out of the bag.
			s.execute("click Button2");
			s.execute("tap 4 4");
			Assert.Single(itemsAround(w, cell).OfType<Gold>());
			Assert.DoesNotContain(s.hero.getBagItems(), it => it.name == "Credit Card");

			// atm converts to false through Unity's bool operator once destroyed; each tap attacks
			// it, up to 60 times.
			for (int i = 0; i < 60 && atm; i++)
			{
				s.execute("tap 4 4");
			}
			Assert.False(atm);
			int golds = itemsAround(w, cell).OfType<Gold>().Count();
			Assert.InRange(golds, 2, 4);
			int tier = Design.CurrentTire();
			// The police count follows the tier: tier 1 gives 1 + 0 + 1 = 2, and tier 2 gives 1 +
			// 1 + 2 = 4.
			Assert.Equal(1 + tier / 2 + tier, mobsNamed(w, "Polize Offizz").Count);
			Play.noErrors();
		}

		[Fact]
		public void eatingFleshHealsAZombieHeroUntilItIsEaten()
		{
			var s = Play.newGame(1);
			World w = s.world;
			Hero hero = s.hero;
			// Infection 100 makes the hero a zombie, which can eat flesh; the lost 15 HP leaves
			// room for three bites.
			hero.changeInfection(100);
			hero.addHP(-15);
			BaseObject flesh = w.createDamageableObjFoodECS(w.fleshECSPrefab, w.getLevel().point2Cell(4, 4));
			s.execute("wait 0.1");
			// Each bite heals 15% of MaxHP, rounded; with MaxHP 40 that is 6.
			int bite = UnityEngine.Mathf.RoundToInt(hero.MaxHP * 0.15f);
			for (int i = 0; i < 3; i++)
			{
				Assert.True(flesh);
				int hp = hero.HP;
				s.execute("tap 4 4");
				Assert.Equal(hp + bite, hero.HP);
			}
			// After three bites the flesh is gone.
			Assert.False(flesh);
			Play.noErrors();
		}

		[Fact]
		public void fakeAndTrapChestsReleaseTheirMobs()
		{
			var s = Play.newGame(1);
			World w = s.world;
			Level l = w.getLevel();
			w.createFakeBigChestECS(l.point2Cell(4, 4));
			w.createTrapBigChestECS(l.point2Cell(3, 3), "Witch", 3);
			s.execute("wait 0.1");

			s.execute("tap 4 4");
			// The fake chest releases exactly one Infection Stealer, next to the chest.
			Mob stealer = mobsNamed(w, "Infection Stealer").Single();
			Assert.True(l.adjacent(stealer.getPos(), l.point2Cell(4, 4)));

			s.execute("tap 3 3");
			List<Mob> witches = mobsNamed(w, "Witch");
			// The trap chest releases the requested 3 Witches, all hunting, and still drops items.
			Assert.Equal(3, witches.Count);
			Assert.All(witches, m => Assert.Equal(MobAiState.Hunting, m.state));
			Assert.NotEmpty(itemsAround(w, l.point2Cell(3, 3)));
			Play.noErrors();
		}

		[Fact]
		public void aSlotMachineOnAFloorPaysSomeThrownItemsInGold()
		{
			// Seed 77: floor 1 places a slot machine in the entrance room.
			var s = Play.newGame(77);
			s.execute("tap 8 4");
			s.execute("tap 9 4");
			s.execute("tap 13 4");
			// There is exactly one slot machine; its cell converts to the x,y shown in its screen
			// label.
			BaseObject slots = ((SlotMachine)UnityEngine.Object.FindObjectsOfType(typeof(SlotMachine)).Single()).GetComponent<BaseObject>();
			int x = slots.getPos() % s.world.getLevel().width();
			int y = slots.getPos() / s.world.getLevel().width();
			Assert.Contains("& Slots (" + x + "," + y + ")", s.show());

			s.world.createItemInCharBag("Bandage", s.hero, 8);
			int paid = 0;
			int lost = 0;
			for (int i = 0; i < 8; i++)
			{
				int golds = itemsAround(s.world, slots.getPos()).OfType<Gold>().Count();
				s.execute("click BagButton");
				s.execute("click Slot1");
				s.execute("click Button2");
				s.execute("tap " + x + " " + y);
				// A throw counts as paid when the gold around the machine grows; otherwise the
				// machine must have said "Try again!".
				if (itemsAround(s.world, slots.getPos()).OfType<Gold>().Count() > golds)
				{
					paid++;
				}
				else
				{
					Assert.Contains("Slots (" + x + "," + y + ") SpeechBubble: Try again!", s.show());
					lost++;
				}
			}
			// Both outcomes must occur in eight throws, and every bandage must have left the bag.
			Assert.True(paid > 0 && lost > 0, paid + "/" + lost);
			Assert.Empty(s.hero.getBagItems());
			Play.noErrors();
		}

		// Reads floor 1's sign (the tutorial room's) from a cell next to it.
		static string readSign(Session s)
		{
			s.execute("wait 1");
			Level l = s.world.getLevel();
			int sign = UnityEngine.Object.FindObjectOfType<InteractReadable>().GetComponent<BaseObject>().getPos();
			// Moves the hero onto the first free, passable neighbour of the sign so that the tap
			// reads it.
			s.hero.setAndMoveToPos(sign + l.getNeighbours8().First(n => l.map[sign + n].passable && s.world.getBaseObjectsInCell(sign + n).Count == 0));
			s.execute("wait 1");
			s.execute("tap " + l.cell2Point(sign).x + " " + l.cell2Point(sign).y);
			// Returns only the TipText line, using Multiline so that ^ and $ match at line ends.
			return Regex.Match(s.show(), "^TipText: .*$", RegexOptions.Multiline).Value;
		}

		[Fact]
		public void aSignReadsTheSameAfterTheHeroLeavesTheFloorAndComesBack()
		{
			var s = Play.newGame(1);
			s.world.debugGotoNextLevel();
			string text = readSign(s);
			Assert.Equal("TipText: Throwing a Brain to a human can infect & turn him.", text);
			s.execute("click CloseButton");
			// The hero goes down a floor and back up to floor 1, where the sign must give the same
			// tip.
			s.world.debugGotoNextLevel();
			s.world.ascend();
			Assert.Equal(text, readSign(s));
			Play.noErrors();
		}
	}
}
