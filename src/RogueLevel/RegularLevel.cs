using System;
using System.Collections.Generic;
using UnityEngine;

namespace RogueLevel
{
	/// <summary>
	/// A floor of rooms joined by doors on shared walls. The builder chains the entrance room, the
	/// standard rooms and the exit room (adding loop doors between touching rooms unless the world
	/// asks for a linear layout), then hangs the special rooms on chain rooms as dead ends.
	/// </summary>
	public abstract class RegularLevel : Level
	{
		protected List<Room> rooms = new List<Room>();
		// Cells the placed objects must leave reachable from the entrance besides the exit (keys).
		List<int> mustReach = new List<int>();

		/// <summary>
		/// The total size value of the standard rooms (NORMAL 1, LARGE 2, GIANT 3).
		/// </summary>
		protected abstract int standardRoomsValue();

		protected abstract int specialRoomsNum();

		public override void create(World w)
		{
			List<Room> chain = initChain(w);
			List<SpecialRoom> specials = SpecialRoom.initForFloor(specialRoomsNum());
			int tries = 0;
			while (!placeChain(chain, w.useLinearBuilder()))
			{
				// A very crowded chain may not fit: start over with fresh rooms.
				if (++tries % 20 == 0)
				{
					chain = initChain(w);
				}
			}
			rooms.Clear();
			rooms.AddRange(chain);
			foreach (SpecialRoom s in specials)
			{
				if (placeSpecial(s, chain))
				{
					rooms.Add(s);
				}
				else
				{
					SpecialRoom.putBack(s);
				}
			}
			buildMap();
			decorate();
		}

		/// <summary>
		/// Exit room first (it paints first, before anything can seal the exit), entrance, then the
		/// standard rooms whose size values add up to standardRoomsValue().
		/// </summary>
		List<Room> initChain(IGenerator gen)
		{
			List<Room> chain = new List<Room>();
			chain.Add(Design.isBossLevel() ? new BossExitRoom() : new ExitRoom());
			chain.Add(new EntranceRoom());
			int standards = standardRoomsValue();
			for (int i = 0; i < standards; i++)
			{
				StandardRoom s;
				do
				{
					s = StandardRoom.createRoom(gen);
				}
				while (s == null || !s.setSizeCat(standards - i));
				i += s.sizeCat.roomValue - 1;
				chain.Add(s);
			}
			return chain;
		}

		/// <summary>
		/// The walk order: entrance, the standard rooms shuffled, exit.
		/// </summary>
		bool placeChain(List<Room> chain, bool linear)
		{
			List<Room> order = new List<Room>(chain.GetRange(2, chain.Count - 2));
			RandomExt.shuffle(order);
			order.Insert(0, chain[1]);
			order.Add(chain[0]);
			foreach (Room r in chain)
			{
				r.connected.Clear();
			}
			int w0 = RandomExt.IntRange(order[0].minWidth(), Mathf.Max(order[0].minWidth(), order[0].maxWidth()));
			int h0 = RandomExt.IntRange(order[0].minHeight(), Mathf.Max(order[0].minHeight(), order[0].maxHeight()));
			order[0].set(0, 0, w0 - 1, h0 - 1);
			List<Room> placed = new List<Room> { order[0] };
			for (int i = 1; i < order.Count; i++)
			{
				if (!attach(order[i], order[i - 1], placed, false))
				{
					return false;
				}
			}
			if (!linear)
			{
				addLoops(placed);
			}
			return true;
		}

		bool placeSpecial(SpecialRoom s, List<Room> chain)
		{
			List<Room> parents = new List<Room>();
			foreach (Room r in chain)
			{
				if (!(r is BossExitRoom))
				{
					parents.Add(r);
				}
			}
			RandomExt.shuffle(parents);
			List<Room> placed = new List<Room>(rooms);
			foreach (Room parent in parents)
			{
				if (attach(s, parent, placed, true))
				{
					return true;
				}
			}
			return false;
		}

		static int opposite(int side)
		{
			return (side + 1) % 4 + 1;
		}

		/// <summary>
		/// Sizes r within its limits and puts it against one side of parent, sharing a wall run long
		/// enough for a door off the corners, overlapping no placed room. Of several tries the most
		/// compact one is kept. WCRoom never gets its door in its bottom wall (its fixtures line it).
		/// </summary>
		bool attach(Room r, Room parent, List<Room> placed, bool special)
		{
			int minOverlap = special ? 5 : 3;
			MyRect best = null;
			int bestSide = 0;
			int bestArea = int.MaxValue;
			for (int t = 0; t < 40; t++)
			{
				int side = RandomExt.IntRange(Direction.LEFT, Direction.BOTTOM);
				if (!parent.canConnect(side) || !r.canConnect(opposite(side)) || (r is WCRoom && opposite(side) == Direction.BOTTOM))
				{
					continue;
				}
				int w = RandomExt.IntRange(r.minWidth(), Mathf.Max(r.minWidth(), r.maxWidth()));
				int h = RandomExt.IntRange(r.minHeight(), Mathf.Max(r.minHeight(), r.maxHeight()));
				int l;
				int tp;
				if (side == Direction.LEFT || side == Direction.RIGHT)
				{
					if (h < minOverlap || parent.height() < minOverlap)
					{
						continue;
					}
					l = side == Direction.RIGHT ? parent.right : parent.left - w + 1;
					tp = RandomExt.IntRange(parent.top - h + minOverlap, parent.bottom - minOverlap + 1);
				}
				else
				{
					if (w < minOverlap || parent.width() < minOverlap)
					{
						continue;
					}
					tp = side == Direction.BOTTOM ? parent.bottom : parent.top - h + 1;
					l = RandomExt.IntRange(parent.left - w + minOverlap, parent.right - minOverlap + 1);
				}
				MyRect cand = new MyRect(l, tp, l + w - 1, tp + h - 1);
				bool free = true;
				foreach (Room p in placed)
				{
					if (p != r && cand.overlaps(p))
					{
						free = false;
						break;
					}
				}
				if (!free)
				{
					continue;
				}
				int area = boundsArea(placed, cand);
				if (area < bestArea)
				{
					best = cand;
					bestSide = side;
					bestArea = area;
				}
			}
			if (best == null)
			{
				return false;
			}
			r.set(best.left, best.top, best.right, best.bottom);
			placed.Add(r);
			connect(parent, r, special ? 2 : 1);
			return true;
		}

		static int boundsArea(List<Room> placed, MyRect extra)
		{
			MyRect b = new MyRect(extra);
			foreach (Room p in placed)
			{
				b.set(Mathf.Min(b.left, p.left), Mathf.Min(b.top, p.top), Mathf.Max(b.right, p.right), Mathf.Max(b.bottom, p.bottom));
			}
			return b.square();
		}

		/// <summary>
		/// One door on the wall run a and b share, at least m cells from either room's corners.
		/// </summary>
		static void connect(Room a, Room b, int m)
		{
			Door door;
			if (a.right == b.left || a.left == b.right)
			{
				int x = a.right == b.left ? a.right : a.left;
				door = new Door(x, RandomExt.IntRange(Mathf.Max(a.top, b.top) + m, Mathf.Min(a.bottom, b.bottom) - m));
			}
			else
			{
				int y = a.bottom == b.top ? a.bottom : a.top;
				door = new Door(RandomExt.IntRange(Mathf.Max(a.left, b.left) + m, Mathf.Min(a.right, b.right) - m), y);
			}
			a.connected[b] = door;
			b.connected[a] = door;
		}

		/// <summary>
		/// Extra doors between chain rooms that happen to share a wall run, half of the time each.
		/// </summary>
		static void addLoops(List<Room> placed)
		{
			for (int i = 0; i < placed.Count; i++)
			{
				for (int j = i + 1; j < placed.Count; j++)
				{
					Room a = placed[i];
					Room b = placed[j];
					if (a.connected.ContainsKey(b))
					{
						continue;
					}
					int ix = Mathf.Min(a.right, b.right) - Mathf.Max(a.left, b.left) + 1;
					int iy = Mathf.Min(a.bottom, b.bottom) - Mathf.Max(a.top, b.top) + 1;
					int sideA;
					if (ix == 1 && iy >= 3)
					{
						sideA = a.right == b.left ? Direction.RIGHT : Direction.LEFT;
					}
					else if (iy == 1 && ix >= 3)
					{
						sideA = a.bottom == b.top ? Direction.BOTTOM : Direction.TOP;
					}
					else
					{
						continue;
					}
					if (a.canConnect(sideA) && b.canConnect(opposite(sideA)) && RandomExt.Float() < 0.5f)
					{
						connect(a, b, 1);
					}
				}
			}
		}

		/// <summary>
		/// Shifts the rooms inside a one-cell border, sizes the map, makes the wall cells, paints the
		/// rooms in order, then the doors by type.
		/// </summary>
		protected void buildMap()
		{
			MyRect b = new MyRect(rooms[0]);
			foreach (Room r in rooms)
			{
				b.set(Mathf.Min(b.left, r.left), Mathf.Min(b.top, r.top), Mathf.Max(b.right, r.right), Mathf.Max(b.bottom, r.bottom));
			}
			HashSet<Door> doors = allDoors();
			foreach (Room r in rooms)
			{
				r.shift(1 - b.left, 1 - b.top);
			}
			foreach (Door d in doors)
			{
				d.x += 1 - b.left;
				d.y += 1 - b.top;
			}
			setSize(b.width() + 2, b.height() + 2);
			createCells(null);
			foreach (Room r in rooms)
			{
				r.paint(this);
			}
			foreach (Door d in allDoors())
			{
				setCellType(point2Cell(d), doorTile(d.type), false);
			}
		}

		HashSet<Door> allDoors()
		{
			HashSet<Door> doors = new HashSet<Door>();
			foreach (Room r in rooms)
			{
				doors.UnionWith(r.connected.Values);
			}
			doors.UnionWith(extraDoors);
			return doors;
		}

		static int doorTile(Door.DoorType type)
		{
			switch (type)
			{
				case Door.DoorType.REGULAR:
				case Door.DoorType.UNLOCKED:
					return Tiles.DOOR;
				case Door.DoorType.LOCKED:
					return Tiles.LOCKED_DOOR;
				case Door.DoorType.HIDDEN:
					return Tiles.SECRET_DOOR;
				case Door.DoorType.BARRICADE:
					return Tiles.BARRICADE;
				default:
					return Tiles.EMPTY;
			}
		}

		/// <summary>
		/// Now and then a patch of water or grass on the plain floor of a standard room (never the
		/// boss room, never on the border).
		/// </summary>
		void decorate()
		{
			foreach (Room r in rooms)
			{
				if (!(r is StandardRoom) || r is BossExitRoom)
				{
					continue;
				}
				if (RandomExt.Float() < 0.3f)
				{
					patch(r.waterPlaceablePoints(), Tiles.WATER, Tiles.WATER);
				}
				if (RandomExt.Float() < 0.4f)
				{
					patch(r.grassPlaceablePoints(), Tiles.HIGH_GRASS, Tiles.GRASS);
				}
			}
		}

		void patch(List<Vector2INT> points, int type, int edgeType)
		{
			if (points.Count == 0)
			{
				return;
			}
			Vector2INT c = points[RandomExt.Int(points.Count)];
			int radius = RandomExt.IntRange(1, 2);
			foreach (Vector2INT p in points)
			{
				int d = Mathf.Max(Mathf.Abs(p.x - c.x), Mathf.Abs(p.y - c.y));
				int cell = point2Cell(p);
				if (d > radius || !insideMap(cell) || map[cell].type != Tiles.EMPTY || RandomExt.Float() < 0.3f)
				{
					continue;
				}
				setCellType(cell, d < radius ? type : edgeType, false);
			}
		}

		// ---- population ----

		public override void createMobs(World w)
		{
			List<Room> spawnRooms = rooms.FindAll(r => r is StandardRoom && !(r is EntranceRoom));
			MobSpawnList zombies = null;
			MobSpawnList humans = null;
			int n = w.mobNumToSpawn();
			for (int i = 0; i < n; i++)
			{
				bool zombie = RandomExt.Int(100) < w.zombieCampChance();
				Camp camp = zombie ? Camp.Zombie : Camp.Human;
				MobSpawnList list = zombie ? zombies : humans;
				if (list == null || list.IsEmpty())
				{
					list = Design.getMobSpawnList(w.Depth, camp, true, false);
				}
				if (zombie)
				{
					zombies = list;
				}
				else
				{
					humans = list;
				}
				int cell = freeCell(spawnRooms, false);
				if (cell >= 0)
				{
					w.spawnMob(list, cell, camp, false);
				}
			}
		}

		/// <summary>
		/// Queued special items (keys) and the containers go into the chain rooms, which are never
		/// locked; containers keep clear of doors and never cut the way from the entrance to the
		/// exit or to a key.
		/// </summary>
		public override void createItems(World w)
		{
			List<Room> open = rooms.FindAll(r => r is StandardRoom && !(r is BossExitRoom));
			mustReach.Clear();
			foreach (string itemName in specialItems)
			{
				int cell = freeCell(open, false);
				if (cell >= 0)
				{
					w.createItemInCell(itemName, cell, 1);
					mustReach.Add(cell);
				}
			}
			specialItems.Clear();

			int n = RandomExt.IntRange(1, 3);
			for (int i = 0; i < n; i++)
			{
				placeObject(open, c => w.createChestECS(c, ChestSize.Small));
			}
			if (RandomExt.Float() < 0.5f)
			{
				placeObject(open, c => w.createChestECS(c, ChestSize.Mid));
			}
			if (RandomExt.Float() < 0.15f)
			{
				placeObject(open, c => w.createChestECS(c, ChestSize.Big));
			}
			n = RandomExt.IntRange(1, 2);
			for (int i = 0; i < n; i++)
			{
				placeObject(open, c => w.createTrashCanECS(c));
			}
			n = RandomExt.IntRange(1, 3);
			for (int i = 0; i < n; i++)
			{
				placeObject(open, c => w.createDamageableObjWoodBoxECS(c));
			}
			if (RandomExt.Float() < Design.VendorChancePerLevel)
			{
				if (RandomExt.Float() < 0.5f)
				{
					placeObject(open, c => w.createVendorECS(c));
				}
				else
				{
					placeObject(open, c => w.createVendorLurker(c));
				}
			}
			if (RandomExt.Float() < Design.ATMChancePerLevel)
			{
				placeObject(open, c => w.createDamageableObjATM(c));
			}
			if (RandomExt.Float() < Design.VendorChancePerLevel)
			{
				string[] merchants = { "Peppa", "George", "Barkeeper" };
				placeObject(open, c => w.createMob(merchants[RandomExt.Int(merchants.Length)], c).assignDialogue(1004));
			}
			if (RandomExt.Float() < Design.ATMChancePerLevel)
			{
				placeObject(open, c => w.createDamageableObjSlots(c));
			}

			w.itemGenerator.addTotalDropperNum(LevelItemGenerator.ContainerCategoryChances[LevelItemGenerator.KindGrass], Design.globalItemNumForGrass() * Design.ItemDropPerGrass);
		}

		void placeObject(List<Room> inRooms, Action<int> create)
		{
			int cell = freeCell(inRooms, true);
			if (cell >= 0)
			{
				create(cell);
			}
		}

		/// <summary>
		/// A random plain floor cell (margin 1) of one of the rooms with nothing on it, or -1. For a
		/// static object also: no door, entrance or exit beside it, and the ways stay open.
		/// </summary>
		int freeCell(List<Room> inRooms, bool forObject)
		{
			if (inRooms.Count == 0)
			{
				return -1;
			}
			for (int t = 0; t < 200; t++)
			{
				Room r = inRooms[RandomExt.Int(inRooms.Count)];
				int cell = point2Cell(r.random(1));
				int type = map[cell].type;
				if (!map[cell].passable || (type != Tiles.EMPTY && type != Tiles.GRASS && type != Tiles.HIGH_GRASS && type != Tiles.WATER)
					|| world.getBaseObjectsInCell(cell).Count > 0)
				{
					continue;
				}
				if (forObject && (besideDoor(cell) || !waysOpenWithout(cell)))
				{
					continue;
				}
				return cell;
			}
			return -1;
		}

		bool besideDoor(int cell)
		{
			foreach (int d in NEIGHBOURS8)
			{
				int type = map[cell + d].type;
				if (Tiles.isDoorTile(type) || type == Tiles.ENTRANCE || type == Tiles.EXIT || type == Tiles.LOCKED_EXIT || cell + d == entrance || cell + d == exit)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Whether, with the cell blocked too, the exit and every key cell can still be walked to from
		/// the entrance past the objects already placed (characters move, so they do not count).
		/// </summary>
		bool waysOpenWithout(int blocked)
		{
			bool[] pass = new bool[length()];
			for (int i = 0; i < pass.Length; i++)
			{
				pass[i] = map[i].passable && i != blocked && !staticObjectIn(i);
			}
			pass[exit] = true;
			foreach (int c in mustReach)
			{
				pass[c] = true;
			}
			bool[] seen = new bool[length()];
			Queue<int> queue = new Queue<int>();
			queue.Enqueue(entrance);
			seen[entrance] = true;
			while (queue.Count > 0)
			{
				int c = queue.Dequeue();
				foreach (int d in NEIGHBOURS8)
				{
					int n = c + d;
					if (isCellValid(n) && !seen[n] && pass[n] && Mathf.Abs(n % width() - c % width()) <= 1)
					{
						seen[n] = true;
						queue.Enqueue(n);
					}
				}
			}
			if (!seen[exit])
			{
				return false;
			}
			foreach (int c in mustReach)
			{
				if (!seen[c])
				{
					return false;
				}
			}
			return true;
		}

		bool staticObjectIn(int cell)
		{
			foreach (BaseObject obj in world.getBaseObjectsInCell(cell))
			{
				if (!(obj is Character) && !(obj is Item))
				{
					return true;
				}
			}
			return false;
		}

		// ---- rooms ----

		public Room getRoomForPoint(Vector2INT p, int margin = 0)
		{
			foreach (Room r in rooms)
			{
				if (r.inside(p, margin))
				{
					return r;
				}
			}
			return null;
		}

		public Vector2INT getRandomDestinationInOtherRoom(Vector2INT from)
		{
			Room current = getRoomForPoint(from);
			List<Room> others = rooms.FindAll(r => r != current && !r.isLocked());
			for (int t = 0; t < 50 && others.Count > 0; t++)
			{
				Vector2INT p = others[RandomExt.Int(others.Count)].random(1);
				if (map[point2Cell(p)].passable)
				{
					return p;
				}
			}
			return null;
		}

		/// <summary>
		/// After the map: the rooms (type, rect, own data), the doors between them and the extra
		/// doors.
		/// </summary>
		public override void save(ES2Writer writer)
		{
			base.save(writer);
			writer.Write(rooms.Count);
			foreach (Room r in rooms)
			{
				writer.Write(r.GetType().FullName);
				r.save(writer);
			}
			List<int[]> links = new List<int[]>();
			for (int i = 0; i < rooms.Count; i++)
			{
				foreach (KeyValuePair<Room, Door> pair in rooms[i].connected)
				{
					int j = rooms.IndexOf(pair.Key);
					if (j > i)
					{
						links.Add(new int[] { i, j, pair.Value.x, pair.Value.y, (int)pair.Value.type });
					}
				}
			}
			writer.Write(links.Count);
			foreach (int[] link in links)
			{
				foreach (int v in link)
				{
					writer.Write(v);
				}
			}
			writer.Write(extraDoors.Count);
			foreach (Door d in extraDoors)
			{
				writer.Write(d.x);
				writer.Write(d.y);
				writer.Write((int)d.type);
			}
		}

		public override void load(ES2Reader reader)
		{
			base.load(reader);
			rooms.Clear();
			int count = reader.Read<int>();
			for (int i = 0; i < count; i++)
			{
				Type t = typeof(Room).Assembly.GetType(reader.Read<string>());
				Room r = Activator.CreateInstance(t) as Room;
				r.load(reader);
				rooms.Add(r);
			}
			int links = reader.Read<int>();
			for (int i = 0; i < links; i++)
			{
				Room a = rooms[reader.Read<int>()];
				Room b = rooms[reader.Read<int>()];
				Door d = readDoor(reader);
				a.connected[b] = d;
				b.connected[a] = d;
			}
			extraDoors.Clear();
			int extras = reader.Read<int>();
			for (int i = 0; i < extras; i++)
			{
				extraDoors.Add(readDoor(reader));
			}
		}

		static Door readDoor(ES2Reader reader)
		{
			Door d = new Door(reader.Read<int>(), reader.Read<int>());
			d.type = (Door.DoorType)reader.Read<int>();
			return d;
		}
	}

	/// <summary>
	/// Every floor below the base.
	/// </summary>
	public class OldHouseLevel : RegularLevel
	{
		protected override int standardRoomsValue()
		{
			return 4 + RandomExt.Int(3) + Design.CurrentTire() / 2;
		}

		/// <summary>
		/// Two on the first floor (the deck starts with the two tutorial rooms), then one or two.
		/// </summary>
		protected override int specialRoomsNum()
		{
			return depth() == 1 ? 2 : 1 + RandomExt.Int(2);
		}
	}
}
