/*
 * Tests moving between floors: leaving the base, placing every special room, restoring a floor
 * when the hero goes back up, boss-sealed exits, rooms that spawn mobs and winning on the last
 * floor. Helpers turn cell indexes into tap coordinates and find a free neighbouring cell. They
 * also snapshot a floor's cells, objects and items, and set or count the special-room deck by
 * writing it to an ES2 file named deck.txt and reading it back. Most tests jump floors with
 * debugGotoNextLevel and then wait one step before tapping.
 */
using System.Collections.Generic;
using Host;
using RogueLevel;
using Xunit;

namespace Game.Tests
{
	public class LevelsTests
	{
		static string tapAt(Session s, int cell)
		{
			int w = s.world.getLevel().width();
			// Cells are row-major, so x is cell % width and y is cell / width; with width 20, cell
			// 85 is tapped as "tap 5 4".
			return s.execute("tap " + (cell % w) + " " + (cell / w));
		}

		// A step the test takes for the hero; the wait lets the camera catch up before the next tap.
		static void place(Session s, int cell)
		{
			s.hero.setAndMoveToPos(cell);
			s.execute("wait 1");
		}

		static int freeNeighbour(Session s, int cell)
		{
			Level level = s.world.getLevel();
			// Returns the first neighbour, in NEIGHBOURS8 order, that is passable and holds no
			// base objects, or -1 when all eight are blocked.
			foreach (int d in Level.NEIGHBOURS8)
			{
				if (level.map[cell + d].passable && s.world.getBaseObjectsInCell(cell + d).Count == 0)
				{
					return cell + d;
				}
			}
			return -1;
		}

		static string cells(Session s)
		{
			List<string> types = new List<string>();
			foreach (LevelCell c in s.world.getLevel().map)
			{
				types.Add(c.type.ToString());
			}
			return string.Join(",", types);
		}

		// What a revisit must bring back: the cells, and every object and item by name and cell.
		static string snapshot(Session s)
		{
			Level level = s.world.getLevel();
			List<string> things = new List<string>();
			for (int c = 0; c < level.length(); c++)
			{
				foreach (BaseObject o in s.world.getBaseObjectsInCell(c))
				{
					// The hero is left out because it stands on different cells in the visits
					// being compared.
					if (!(o is Hero))
					{
						// Mobs add their name so that two mobs of one prefab count as different
						// things.
						things.Add(o.getPrefabName() + (o is Mob ? o.name : "") + "@" + c);
					}
				}
				// A cell without items gives null, so an empty list is used in its place.
				foreach (Item i in s.world.getItemsAtPos(c) ?? new List<Item>())
				{
					things.Add(i.name + "@" + c);
				}
			}
			// Sorting makes the snapshot independent of the order in which things are found.
			things.Sort();
			return cells(s) + "|" + string.Join(",", things);
		}

		static void setDeck(params string[] roomTypes)
		{
			using (ES2Writer w = ES2Writer.Create("deck.txt"))
			{
				// The file holds a count followed by fully qualified room type names; loading it
				// back replaces the deck with exactly the given rooms.
				w.Write(roomTypes.Length);
				foreach (string t in roomTypes)
				{
					w.Write("RogueLevel." + t);
				}
				w.Save();
			}
			using (ES2Reader r = ES2Reader.Create("deck.txt"))
			{
				SpecialRoom.loadSpecialRooms(r);
			}
		}

		static int deckCount()
		{
			using (ES2Writer w = ES2Writer.Create("deck.txt"))
			{
				// Saving the current deck and reading only its leading count gives the number of
				// rooms still undrawn.
				SpecialRoom.saveSpecialRooms(w);
				w.Save();
			}
			using (ES2Reader r = ES2Reader.Create("deck.txt"))
			{
				return r.Read<int>();
			}
		}

		[Fact]
		public void walkingOntoTheBaseExitOpensFloorOne()
		{
			Session s = Play.newGame(1);
			// The hero goes through the door at (8,4), into the hall, then onto the base exit at
			// (13,4).
			s.execute("tap 8 4");
			s.execute("tap 9 4");
			string log = s.execute("tap 13 4");

			Level level = s.world.getLevel();
			Assert.Equal(1, s.world.Depth);
			Assert.IsType<OldHouseLevel>(level);
			Assert.Equal(level.entrance, s.hero.getPos());
			Assert.Equal(Tiles.ENTRANCE, level.map[level.entrance].type);
			Assert.Contains("You entered level 1.", log);
			string shown = s.show();
			Assert.Contains("FloorText: Floor 1", shown);
			Assert.Contains("BannerText: Floor 1", shown);
			// More than one unit in the turn manager means floor 1 brought its mobs in alongside
			// the hero.
			Assert.True(s.world.turnManager.getUnitCount() > 1);
			Play.noErrors();
		}

		[Fact]
		public void cellsInTheFirstAndLastRowsGetTheirSprites()
		{
			Session s = Play.newGame(1);
			Level level = s.world.getLevel();
			// length - width is the first cell of the last row; + 2 picks that row's third cell.
			LevelCell last = level.map[level.length() - level.width() + 2];
			s.world.setLevelCellType(last, Tiles.CHASM);
			Assert.Equal("chasm", last.GetComponent<UnityEngine.SpriteRenderer>().sprite.name);

			// A cell in the first row, updated directly; noErrors checks that this logs nothing.
			s.world.setLevelCellType(level.map[2], Tiles.EMPTY);
			s.world.updateMapCell(2);
			Play.noErrors();
		}

		[Fact]
		public void everySpecialRoomPaintsOnAGeneratedFloor()
		{
			string[] plain = { "TutorialInfectionHumanRoom", "TutorialInfectionZombieRoom", "WaxFiguresRoom", "WCRoom", "WeakFloorRoom",
				"FullOfChestsRoom", "FullOfDogRoom", "FullOfMobChestRoom", "HeavyGuardChestRoom", "JailRoom", "MorgueRoom", "SurgeryRoom",
				"TreasureRoom", "PreDoubleRoom" };
			// Their bosses seal the exit, so the deck holds them back for boss floors.
			string[] withBoss = { "JobsRoom", "MJRoom", "NinjaRoom", "SatoruZataRoom", "RockAndRollRoom", "PreSOSRoom" };
			Session s = null;
			int p = 0;
			int b = 0;
			while (p < plain.Length || b < withBoss.Length)
			{
				// Leaving the base deals the run's deck, so the rooms are forced from floor 2 on.
				if (s == null || s.world.Depth == Design.TotalLevel)
				{
					s = Play.newGame(3);
					s.world.debugGotoNextLevel();
				}
				// When Depth + 1 is a multiple of 3 the next floor is a boss floor and takes a
				// boss room, otherwise a plain one; once one list runs out its floors get no
				// forced room.
				bool bossFloor = (s.world.Depth + 1) % 3 == 0;
				string room = bossFloor ? (b < withBoss.Length ? withBoss[b++] : null) : (p < plain.Length ? plain[p++] : null);
				if (room != null)
				{
					setDeck(room);
				}
				s.world.debugGotoNextLevel();
				s.execute("wait 1");
				// Drawn and placed: a room the builder cannot place goes back on the deck.
				Assert.True(room == null || deckCount() == 0, room);
				Play.noErrors();
			}
		}

		[Fact]
		public void goingBackUpRestoresTheFloorAsItWasLeft()
		{
			Session s = Play.newGame(2);
			s.world.debugGotoNextLevel();
			s.execute("wait 1");
			Level floor1 = s.world.getLevel();
			int exit = floor1.exit;
			// The key marks floor 1 so the snapshot can show that it comes back unchanged.
			s.world.createItemInCell("Key", freeNeighbour(s, s.hero.getPos()), 1);
			string before = snapshot(s);

			s.world.debugGotoNextLevel();
			s.execute("wait 1");
			Assert.Equal(2, s.world.Depth);
			int entrance = s.world.getLevel().entrance;
			string floor2 = cells(s);
			// Floor 2 must differ from floor 1, or the equality checked after going back up would
			// prove nothing.
			Assert.NotEqual(before, snapshot(s));
			// Off the entrance and back onto it.
			tapAt(s, freeNeighbour(s, entrance));
			tapAt(s, entrance);

			Assert.Equal(1, s.world.Depth);
			// Going up puts the hero on floor 1's exit; going down again puts it on floor 2's
			// entrance.
			Assert.Equal(exit, s.hero.getPos());
			Assert.Equal(before, snapshot(s));
			Assert.Contains("FloorText: Floor 1", s.show());

			// Down again: the saved floor 2, not a new one.
			tapAt(s, freeNeighbour(s, exit));
			tapAt(s, exit);
			Assert.Equal(2, s.world.Depth);
			Assert.Equal(entrance, s.hero.getPos());
			Assert.Equal(floor2, cells(s));

			// Floor 1 is the top: its entrance leads nowhere.
			s.world.ascend();
			Level level = s.world.getLevel();
			place(s, freeNeighbour(s, level.entrance));
			Assert.Contains("You are already at the top level.", tapAt(s, level.entrance));
			Assert.Equal(1, s.world.Depth);
			Play.noErrors();
		}

		[Fact]
		public void aBossSealsTheExitUntilItsKeyOpensIt()
		{
			Session s = Play.newGame(1);
			// Three jumps from the base reach floor 3, a boss floor under the Depth % 3 rule used
			// above.
			for (int i = 0; i < 3; i++)
			{
				s.world.debugGotoNextLevel();
			}
			s.execute("wait 1");
			Level level = s.world.getLevel();
			int exit = level.exit;
			Assert.Equal(3, s.world.Depth);
			Assert.Equal(Tiles.LOCKED_EXIT, level.map[exit].type);

			// The boss stands by the exit; it dies, in as many forms as it has.
			List<Mob> killed = new List<Mob>();
			// The search repeats after each kill, since a dead boss may leave another form near
			// the exit; the DoesNotContain check stops the loop if a boss survives die.
			for (Mob boss = bossNear(s, exit); boss != null; boss = bossNear(s, exit))
			{
				Assert.DoesNotContain(boss, killed);
				killed.Add(boss);
				boss.die(s.hero);
				s.execute("wait 1");
			}
			Assert.NotEmpty(killed);
			Assert.Contains("Boss slain!", s.show());
			Item key = null;
			// Looks for the first cell within 2 of the exit that holds a "Zombie Key".
			for (int c = 0; c < level.length() && key == null; c++)
			{
				if (level.distance(c, exit) <= 2)
				{
					key = (s.world.getItemsAtPos(c) ?? new List<Item>()).Find(i => i.name == "Zombie Key");
				}
			}
			Assert.NotNull(key);

			place(s, freeNeighbour(s, key.getPos()));
			tapAt(s, key.getPos());
			Assert.NotNull(s.hero.findItemInBag("Zombie Key"));
			place(s, freeNeighbour(s, exit));
			// The first tap on the locked exit uses up the key and opens the exit; the second tap
			// goes down to floor 4.
			tapAt(s, exit);
			Assert.Equal(Tiles.EXIT, level.map[exit].type);
			Assert.Null(s.hero.findItemInBag("Zombie Key"));
			tapAt(s, exit);
			Assert.Equal(4, s.world.Depth);
			Play.noErrors();
		}

		[Fact]
		public void roomsMeantForMobsGetThem()
		{
			Session s = Play.newGame(1);
			while (s.world.Depth < 4)
			{
				s.world.debugGotoNextLevel();
			}
			s.execute("wait 1");
			Level level = s.world.getLevel();

			// 5x5 at tier 1: 9 inner cells over a divisor of 9; the chest takes one, every other one of
			// the 8 left gets a mob.
			FullOfMobChestRoom chestRoom = new FullOfMobChestRoom();
			chestRoom.set(1, 1, 5, 5);
			chestRoom.connected[new EmptyRoom()] = new Door(1, 3);
			int mobs = UnityEngine.Object.FindObjectsOfType(typeof(Mob)).Length;
			chestRoom.paint(level);
			Assert.Equal(mobs + 4, UnityEngine.Object.FindObjectsOfType(typeof(Mob)).Length);

			// Doors at top and bottom: a Basher and a Butcher on each of the 4 inner rows.
			EmptyRoom sentryRoom = new EmptyRoom();
			sentryRoom.set(1, 1, 5, 6);
			sentryRoom.connected[new EmptyRoom()] = new Door(3, 1);
			sentryRoom.connected[new EmptyRoom()] = new Door(3, 6);
			mobs = UnityEngine.Object.FindObjectsOfType(typeof(Mob)).Length;
			// fillAsSentry_A_Room reports true when it could fill the room.
			Assert.True(sentryRoom.fillAsSentry_A_Room(level));
			Assert.Equal(mobs + 8, UnityEngine.Object.FindObjectsOfType(typeof(Mob)).Length);
			Play.noErrors();
		}

		static Mob bossNear(Session s, int cell)
		{
			foreach (Mob m in UnityEngine.Object.FindObjectsOfType(typeof(Mob)))
			{
				// Matches either boss class, alive, at most 2 cells from the given cell; returns
				// the first one found or null.
				if ((m is MobBoss || m is RangedMobBoss) && m.isAlive() && s.world.getLevel().distance(m.getPos(), cell) <= 2)
				{
					return m;
				}
			}
			return null;
		}

		[Fact]
		public void theExitOfTheLastFloorWinsTheGame()
		{
			Session s = Play.newGame(5);
			while (s.world.Depth < Design.TotalLevel)
			{
				s.world.debugGotoNextLevel();
			}
			s.execute("wait 1");
			Level level = s.world.getLevel();
			// The exit is made a plain EXIT so the hero can win without fighting a boss first.
			level.setCellType(level.exit, Tiles.EXIT, false);
			place(s, freeNeighbour(s, level.exit));
			tapAt(s, level.exit);

			Assert.Equal(Design.TotalLevel, s.world.Depth);
			Assert.Contains("GameWinText: You win! | Neo0001", s.show());
			// After a win, ES2 storage has no "deepest" entry.
			Assert.False(ES2.Exists("deepest"));
			Play.noErrors();
		}
	}
}
