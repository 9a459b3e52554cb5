/*
 * Tests tap-to-move in the base room: paths through a door and around walls and chests, a locked
 * door and its key, and how the turn manager treats units whose time is int.MaxValue or whose
 * speed is zero. cell and at address the map by (x,y) with the same row-major index that getPos
 * returns. Turns are read from the TurnsText line of show().
 */
using System.Threading.Tasks;
using Xunit;

namespace Game.Tests
{
	public class MoveTests
	{
		static int cell(Host.Session s, int x, int y)
		{
			return x + y * s.world.getLevel().width();
		}

		static LevelCell at(Host.Session s, int x, int y)
		{
			return s.world.getLevel().map[cell(s, x, y)];
		}

		[Fact]
		public void tapWalksThroughTheDoorAndSeesTheHall()
		{
			var s = Play.newGame(1);
			// (12,4) lies in the hall, which has not been visited yet, so the tap leaves the hero
			// where it is.
			s.execute("tap 12 4");
			Assert.Equal(cell(s, 3, 4), s.hero.getPos());
			Assert.False(at(s, 12, 4).visited);

			s.execute("tap 8 4");
			Assert.Equal(cell(s, 8, 4), s.hero.getPos());
			// While the hero stands in the doorway the door is open; it shows closed again after
			// the hero steps through.
			Assert.Equal(Tiles.OPEN_DOOR, at(s, 8, 4).type);
			Assert.Contains("TurnsText: Turn 5", s.show());

			s.execute("tap 9 4");
			Assert.Equal(cell(s, 9, 4), s.hero.getPos());
			Assert.Equal(Tiles.DOOR, at(s, 8, 4).type);
			// The hall cell becomes visited only once the hero has passed the door.
			Assert.True(at(s, 12, 4).visited);
			Assert.Contains("TurnsText: Turn 6", s.show());

			// Tapping the hero's own cell rests one turn without moving.
			s.execute("tap 9 4");
			Assert.Equal(cell(s, 9, 4), s.hero.getPos());
			Assert.Contains("TurnsText: Turn 7", s.show());
			Play.noErrors();
		}

		[Fact]
		public void pathGoesAroundAWallAndAWallTapStaysPut()
		{
			var s = Play.newGame(1);
			// A wall column at x 5 from y 2 to 5 forces the path around it.
			for (int y = 2; y <= 5; y++)
			{
				s.world.setLevelCellType(at(s, 5, y), Tiles.WALL);
			}
			s.execute("tap 7 4");
			Assert.Equal(cell(s, 7, 4), s.hero.getPos());

			// (8,5) is not walkable, so this tap leaves the hero on (7,4).
			s.execute("tap 8 5");
			Assert.Equal(cell(s, 7, 4), s.hero.getPos());
			Play.noErrors();
		}

		[Fact]
		public void lockedDoorOpensOnlyWithAKey()
		{
			var s = Play.newGame(1);
			s.world.setLevelCellType(at(s, 8, 4), Tiles.LOCKED_DOOR);
			s.execute("tap 8 4");
			// The hero walks up to (7,4) and stops in front of the locked door.
			Assert.Equal(cell(s, 7, 4), s.hero.getPos());
			Assert.Equal(Tiles.LOCKED_DOOR, at(s, 8, 4).type);
			Assert.Contains("SpeechBubble: I need a Key.", s.show());

			s.world.createItemInCell("Key", cell(s, 7, 5));
			s.execute("tap 7 5");
			Assert.Contains("KeysText: 1", s.show());
			s.execute("tap 8 4");
			// Opening the door from (7,5) uses up the key, and the hero does not move; the next
			// tap walks through.
			Assert.Equal(cell(s, 7, 5), s.hero.getPos());
			Assert.Equal(Tiles.DOOR, at(s, 8, 4).type);
			Assert.Null(s.hero.findItemInBag("Key"));
			Assert.Contains("KeysText: 0", s.show());

			s.execute("tap 8 4");
			Assert.Equal(cell(s, 8, 4), s.hero.getPos());
			Play.noErrors();
		}

		[Fact]
		public void pathGoesAroundChestsInTheWay()
		{
			var s = Play.newGame(1);
			for (int y = 3; y <= 5; y++)
			{
				// Three small chests block x 4 from y 3 to 5; the path must go around them.
				s.world.createChestECS(cell(s, 4, y), ChestSize.Small);
			}
			s.execute("tap 7 4");
			Assert.Equal(cell(s, 7, 4), s.hero.getPos());
			Assert.Contains("TurnsText: Turn 5", s.show());
			Play.noErrors();
		}

		[Fact]
		public void aDeactivatedUnitNeitherStopsTheClockNorComesBeforeANewUnit()
		{
			// A deactivated unit has the time int.MaxValue: it sorts last and skips every round.
			var s = Play.newGame(1);
			s.execute("wait 4");
			// This zombie's time is int.MaxValue, so it never acts; the second zombie is new, and
			// its time starts after the hero's.
			s.world.createMob("Zombie", 6, 6).setTime(int.MaxValue);
			Mob zombie = s.world.createMob("Zombie", 6, 2);
			Assert.True(zombie.getMyTime() > s.hero.getMyTime());

			int time = s.world.turnManager.getWorldTime();
			s.execute("tap 4 4");
			Assert.Equal(cell(s, 4, 4), s.hero.getPos());
			// The clock still advances and the hero moves, so the deactivated unit does not hold
			// back the round.
			Assert.True(s.world.turnManager.getWorldTime() > time);
			Assert.Contains("TurnsText: Turn 1", s.show());
			Play.noErrors();
		}

		[Fact]
		public async Task theFrameEndsWhenNoUnitCanAct()
		{
			var s = Play.newGame(1);
			s.execute("wait 4");
			foreach (TurnBasedUnit u in UnityEngine.Object.FindObjectsOfType(typeof(TurnBasedUnit)))
			{
				u.setTime(int.MaxValue);
			}
			// Every unit is at int.MaxValue, so none can act. The tap runs on a worker task raced
			// against 30 seconds and must finish with an "infinite loop" error logged rather than
			// hang. noErrors is not called because this error is expected.
			var step = Task.Run(() => s.execute("tap 4 4"));
			Assert.Same(step, await Task.WhenAny(step, Task.Delay(30000)));
			Assert.Contains("infinite loop", UnityEngine.Headless.Player.Errors);
		}

		[Fact]
		public void aUnitAtSpeedZeroSpendsAllItsTime()
		{
			var s = Play.newGame(1);
			s.execute("tap 4 4");
			Mob zombie = s.world.createMob("Zombie", 6, 2);
			zombie.setTimeSpeed(0);
			zombie.spendTime(1000);
			// At speed zero, spending any time puts the unit at int.MaxValue, the same time a
			// deactivated unit has.
			Assert.Equal(int.MaxValue, zombie.getMyTime());
			Play.noErrors();
		}
	}
}
