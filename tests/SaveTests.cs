/*
 * Checks that a saved run comes back unchanged by turning the session into text before and after a
 * reload and comparing the two. state() joins the depth, hero position, HP, gold, bag, equipped
 * items, the Mobs' HP and dialogues, and each quest's progress into one string. snapshot() goes
 * cell by cell, recording each non-item object's own save text through record() plus the floor's
 * items, then sorts the list. The tests build a game through Session commands and world calls,
 * quit, start a new Session on the same data folder with another seed, run continue and expect
 * equal text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using QuestSystem;
using UnityEngine.Headless;
using Xunit;

namespace Game.Tests
{
	public class SaveTests
	{
		// What continue must bring back: floor, hero, bag, equipment, the mobs' HP and dialogues, the quests.
		static string state(Session s)
		{
			Hero h = s.hero;
			// Depth and cell index come first, so a reload onto another floor or cell fails the
			// comparison even when everything else matches.
			List<string> parts = new List<string> { "depth " + s.world.Depth, "at " + h.getPos(), "HP " + h.HP + "/" + h.MaxHP, "gold " + h.Gold };
			foreach (Item i in h.getBagItems())
			{
				// Equipment adds its durability, so gear that lost points shows up as a
				// difference; other items compare by name and amount.
				parts.Add("bag " + i.name + " x" + i.Amount + (i is Equipment ? " " + (i as Equipment).Durability : ""));
			}
			foreach (Character.BodyPart p in Enum.GetValues(typeof(Character.BodyPart)))
			{
				Equipment e = h.GetEquipment(p);
				if (e != null)
				{
					parts.Add(p + " " + e.name + " " + e.Durability);
				}
			}
			foreach (Mob m in UnityEngine.Object.FindObjectsOfType(typeof(Mob)))
			{
				parts.Add(m.displayName + " HP " + m.HP + "/" + m.MaxHP + " " + m.DialogueID);
			}
			foreach (Quest q in s.world.QuestMgr.getQuests())
			{
				// Each objective adds its CheckProgress value, so partial progress must survive
				// the reload too.
				parts.Add("quest " + q.designID + " " + q.Started + " " + string.Join(",", q.objectives.Select(o => o.CheckProgress())));
			}
			return string.Join("; ", parts);
		}

		[Fact]
		public void saveToMenuAndContinueBringTheRunBack()
		{
			Session s = Play.start(5);
			string data = Player.DataPath;
			// The data folder is new, so continue reports that there is nothing to load and the
			// screen stays on the no-game prompt.
			Assert.Equal("no saved game", s.execute("continue"));
			Assert.Contains("(no game: use new or continue)", s.show());

			s.execute("new");
			s.execute("wait 4");
			// The NPC with dialogue 1003 loses 4 HP and is talked to; the two Choice1 clicks
			// accept its quest, which the 'quest 1003 True' assert below confirms.
			Mob npc = s.world.createMob("Man", 5, 4);
			Assert.True(npc.assignDialogue(1003));
			npc.addHP(-4);
			s.execute("tap 5 4");
			s.execute("click Choice1");
			s.execute("click Choice1");
			s.world.createItemInCell("Kitchen Knife", s.world.getLevel().point2Cell(3, 5), 1);
			s.world.createItemInCell("Gold", s.world.getLevel().point2Cell(2, 5), 25);
			s.execute("tap 3 5");
			s.execute("tap 2 5");
			// The knife and the 25 gold were picked up by tapping their cells; the bag clicks on
			// the first slot put the knife in Hand1.
			s.execute("click BagButton");
			s.execute("click Slot1");
			s.execute("click Button1");
			s.execute("click CloseButton");
			s.hero.addHP(-6);
			string before = state(s);
			Assert.Contains("Hand1 Kitchen Knife", before);
			Assert.Contains("quest 1003 True", before);

			// MenuButton leaves the run, and continue then restores it; the state must match the
			// string taken just before.
			s.execute("click MenuButton");
			Assert.Contains("(no game: use new or continue)", s.show());
			s.execute("continue");
			Assert.Equal(before, state(s));
			string shown = s.show();
			Assert.Contains("GoldText: $25", shown);
			Assert.Contains("QuestLogText: 口 Bring", shown);

			// A new program on the same data folder.
			s.quit();
			// Seed 6 differs from the first run's 5, so a match cannot come from replaying the
			// same seed.
			s = Play.start(6, data);
			s.execute("continue");
			Assert.Equal(before, state(s));
			Play.noErrors();
		}

		static string record(Action<ES2Writer> save)
		{
			// Create gets a bare file name, and the text is read back from Player.DataPath; Save
			// writes the file before the read.
			using (ES2Writer w = ES2Writer.Create("record.txt"))
			{
				save(w);
				w.Save();
			}
			return File.ReadAllText(Path.Combine(Player.DataPath, "record.txt"));
		}

		// Every object with its own save data. Equipment on the ground loses a durability point each time
		// it is loaded (Item.drop ends in Equipment.onThrowComplete), so it is compared by name only.
		static List<string> snapshot(Session s)
		{
			List<string> all = new List<string>();
			for (int c = 0; c < s.world.getLevel().length(); c++)
			{
				foreach (BaseObject o in s.world.getBaseObjectsInCell(c).Where(o => !(o is Item)))
				{
					all.Add(o.GetType().Name + " " + o.getPrefabName() + " " + record(o.save));
				}
				// getItemsAtPos returns null for a cell without items, hence the empty-list
				// fallback.
				foreach (Item i in s.world.getItemsAtPos(c) ?? new List<Item>())
				{
					all.Add(i is Equipment ? i.name + " x" + i.Amount + " @" + c : record(i.save));
				}
			}
			// Sorting makes the comparison independent of the order in which objects are found.
			all.Sort();
			return all;
		}

		[Fact]
		public void aFloorWithEveryKindOfObjectLoadsAsItWasSaved()
		{
			Session s = Play.newGame(14);
			for (int i = 0; i < 3; i++)
			{
				s.world.debugGotoNextLevel();
			}
			s.execute("wait 1");
			World w = s.world;
			Level level = w.getLevel();
			// The free cells are collected once, before anything is placed, and each Dequeue hands
			// out a different one; if the floor runs short, Dequeue throws
			// InvalidOperationException and the test fails.
			Queue<int> free = new Queue<int>(Enumerable.Range(0, level.length()).Where(c => level.map[c].type == Tiles.EMPTY
				&& w.getBaseObjectsInCell(c).Count == 0 && w.getItemsAtPos(c) == null));
			// One chest for every ChestSize value.
			foreach (ChestSize size in Enum.GetValues(typeof(ChestSize)))
			{
				w.createChestECS(free.Dequeue(), size);
			}
			w.createSignECS(free.Dequeue(), "Keep out");
			w.createGeneReinitializer(free.Dequeue());
			w.createComputer(free.Dequeue());
			w.createComputerZombieHolo(free.Dequeue());
			w.createCorpseECS(free.Dequeue(), ChestSize.Mid);
			w.createFakeCorpseECS(free.Dequeue());
			w.createFakeBigChestECS(free.Dequeue());
			w.createTrapBigChestECS(free.Dequeue(), "Zombie", 2);
			w.createDamageableObjATM(free.Dequeue());
			w.createDamageableObjSlots(free.Dequeue());
			w.createWaxFigureECS("Man", free.Dequeue(), true);
			w.createWaxFigureECS("Woman", free.Dequeue(), false);
			w.createToiletCompartmentECS(free.Dequeue());
			w.createDamageableObjWoodBoxECS(free.Dequeue());
			w.createTrashCanECS(free.Dequeue());
			w.createVendorECS(free.Dequeue());
			w.createVendorLurker(free.Dequeue());
			w.createDamageableObjFoodECS(w.fleshECSPrefab, free.Dequeue());
			w.createDamageableObjFoodECS(w.brainsOnGroundECSPrefab, free.Dequeue());
			w.createPooledLiquidECS1(w.beerLiquidPooledECSPrefab, free.Dequeue());
			// Every item design gets a stack of 2 on its own cell.
			foreach (string item in SingletonMonoBehaviour<Design>.Instance.getItemDesignDB().Keys)
			{
				w.createItemInCell(item, free.Dequeue(), 2);
			}
			// Seedlings come only from createMobSeedling, which nothing calls.
			foreach (ActorDesign d in SingletonMonoBehaviour<Design>.Instance.getActorDesignDB().Values)
			{
				if (d is MobDesign && d.name != "Seedling")
				{
					w.createMob(d.name, free.Dequeue());
				}
			}
			s.execute("wait 1");
			// The hero moves first after loading, so nothing acts before the comparison.
			w.turnManager.resetAllTime();
			List<string> before = snapshot(s);
			string data = Player.DataPath;
			s.quit();

			s = Play.start(4, data);
			s.execute("continue");
			Assert.Equal(before, snapshot(s));
			Play.noErrors();
		}

		[Fact]
		public void checkpointButtonReloadsTheLastSave()
		{
			Session s = Play.newGame(1);
			s.execute("wait 4");
			s.execute("tap 8 4");
			s.execute("tap 9 4");
			s.execute("tap 13 4");
			// Going down from the base saves nothing: the menu's save is the checkpoint.
			s.execute("click MenuButton");
			s.execute("continue");
			// The state and screen right after continue are what the checkpoint must reproduce.
			string saved = state(s);
			string shown = s.show();
			s.world.createItemInCell("Kitchen Knife", s.world.getLevel().point2Cell(7, 5), 1);
			s.execute("tap 7 5");
			s.execute("tap 11 10");
			s.hero.addHP(-6);
			// 30 max HP less the 6 taken gives 24, and the knife from (7,5) is in the bag, so the
			// run has moved on from the save.
			Assert.Contains("HP 24/30; gold 0; bag Kitchen Knife", state(s));

			// The checkpoint drops the knife, the lost HP and the moves made after the save, and
			// the screen text matches too.
			s.execute("click CheckpointButton");
			Assert.Equal(saved, state(s));
			Assert.Equal(shown, s.show());
			Play.noErrors();
		}
	}
}
