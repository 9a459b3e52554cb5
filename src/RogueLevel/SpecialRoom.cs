using System;
using System.Collections.Generic;

namespace RogueLevel
{
	/// <summary>
	/// A dead-end room with one door. The run holds a deck of special room types: the two tutorial
	/// rooms first, then the others shuffled; each floor draws from its front.
	/// </summary>
	public abstract class SpecialRoom : Room
	{
		static readonly Type[] tutorialRooms = { typeof(TutorialInfectionHumanRoom), typeof(TutorialInfectionZombieRoom) };

		static readonly Type[] deckRooms =
		{
			typeof(WaxFiguresRoom), typeof(WCRoom), typeof(WeakFloorRoom), typeof(FullOfChestsRoom), typeof(FullOfDogRoom),
			typeof(FullOfMobChestRoom), typeof(HeavyGuardChestRoom), typeof(JailRoom), typeof(JobsRoom), typeof(MJRoom),
			typeof(MorgueRoom), typeof(NinjaRoom), typeof(RockAndRollRoom), typeof(SatoruZataRoom), typeof(SurgeryRoom),
			typeof(TreasureRoom), typeof(PreDoubleRoom), typeof(PreSOSRoom)
		};

		/// <summary>
		/// Their mob is a MobBoss, which seals the exit on creation, so they only come on boss floors.
		/// </summary>
		static readonly Type[] bossHoldingRooms =
		{
			typeof(JobsRoom), typeof(MJRoom), typeof(NinjaRoom), typeof(SatoruZataRoom), typeof(RockAndRollRoom), typeof(PreSOSRoom)
		};

		static List<string> deck = new List<string>();

		Door entranceDoor;

		public override int minWidth()
		{
			return 5;
		}

		public override int maxWidth()
		{
			return 10;
		}

		public override int minHeight()
		{
			return 5;
		}

		public override int maxHeight()
		{
			return 10;
		}

		public override int minConnections(int direction)
		{
			return direction == Direction.ALL ? 1 : 0;
		}

		public override int maxConnections(int direction)
		{
			return 1;
		}

		public Door entrance()
		{
			if (entranceDoor == null)
			{
				foreach (Door door in connected.Values)
				{
					entranceDoor = door;
					break;
				}
			}
			return entranceDoor;
		}

		public static void initForRun()
		{
			deck.Clear();
			foreach (Type t in tutorialRooms)
			{
				deck.Add(t.FullName);
			}
			refill();
		}

		static void refill()
		{
			List<string> rest = new List<string>();
			foreach (Type t in deckRooms)
			{
				rest.Add(t.FullName);
			}
			RandomExt.shuffle(rest);
			deck.AddRange(rest);
		}

		/// <summary>
		/// Takes up to num rooms off the deck for this floor, skipping (and keeping) the boss-holding
		/// rooms unless this is a boss floor.
		/// </summary>
		public static List<SpecialRoom> initForFloor(int num)
		{
			List<SpecialRoom> rooms = new List<SpecialRoom>();
			if (deck.Count == 0)
			{
				refill();
			}
			bool bossFloor = Design.isBossLevel();
			for (int i = 0; i < deck.Count && rooms.Count < num; i++)
			{
				Type t = typeof(SpecialRoom).Assembly.GetType(deck[i]);
				if (!bossFloor && Array.IndexOf(bossHoldingRooms, t) >= 0)
				{
					continue;
				}
				rooms.Add(Activator.CreateInstance(t) as SpecialRoom);
				deck.RemoveAt(i--);
			}
			return rooms;
		}

		/// <summary>
		/// Puts a room the builder could not place back on the front of the deck.
		/// </summary>
		public static void putBack(SpecialRoom room)
		{
			deck.Insert(0, room.GetType().FullName);
		}

		public static void saveSpecialRooms(ES2Writer writer)
		{
			writer.Write(deck.Count);
			foreach (string name in deck)
			{
				writer.Write(name);
			}
		}

		public static void loadSpecialRooms(ES2Reader reader)
		{
			deck.Clear();
			int count = reader.Read<int>();
			for (int i = 0; i < count; i++)
			{
				deck.Add(reader.Read<string>());
			}
		}
	}

	/// <summary>
	/// A fixed-size room drawn from row-major character data: '#' wall, '.' floor, 'G' grass,
	/// 'H' high grass, 'D' a decoration.
	/// </summary>
	public abstract class PreDefinedRoom : SpecialRoom
	{
		protected abstract List<char> getData();

		protected virtual void placeMobs(ILevelTheme level)
		{
		}

		public override void paint(ILevelTheme level)
		{
			List<char> data = getData();
			int w = width();
			for (int i = 0; i < data.Count; i++)
			{
				int cell = level.point2Cell(new Vector2INT(left + i % w, top + i / w));
				level.setCellType(cell, cellTypeFor(data[i]), false);
			}
			entrance().set(Door.DoorType.REGULAR);
			placeMobs(level);
		}

		static int cellTypeFor(char c)
		{
			switch (c)
			{
				case '#':
					return Tiles.WALL;
				case 'G':
					return Tiles.GRASS;
				case 'H':
					return Tiles.HIGH_GRASS;
				case 'D':
					return Tiles.DECO_01;
				default:
					return Tiles.EMPTY;
			}
		}
	}
}
