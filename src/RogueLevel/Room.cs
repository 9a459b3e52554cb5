using System.Collections.Generic;
using UnityEngine;

namespace RogueLevel
{
	/// <summary>
	/// A grid point; a reference type, so a missing point is null.
	/// </summary>
	public class Vector2INT
	{
		public int x;
		public int y;

		public Vector2INT(int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		public bool equals(Vector2INT other)
		{
			return other != null && other.x == x && other.y == y;
		}
	}

	/// <summary>
	/// A door point on a room wall, shared by the two rooms it joins.
	/// </summary>
	public class Door : Vector2INT
	{
		public enum DoorType { EMPTY, REGULAR, UNLOCKED, HIDDEN, BARRICADE, LOCKED }

		public DoorType type = DoorType.EMPTY;

		public Door(Vector2INT p) : base(p.x, p.y)
		{
		}

		public Door(int x, int y) : base(x, y)
		{
		}

		/// <summary>
		/// Only upgrades, so a door shared with a locked room stays locked whichever room paints last.
		/// </summary>
		public void set(DoorType t)
		{
			if (t > type)
			{
				type = t;
			}
		}
	}

	public static class Direction
	{
		public const int ALL = 0;
		public const int LEFT = 1;
		public const int TOP = 2;
		public const int RIGHT = 3;
		public const int BOTTOM = 4;
	}

	/// <summary>
	/// An inclusive rectangle: left..right and top..bottom both belong to it; top is the smaller y.
	/// </summary>
	public class MyRect
	{
		public int left;
		public int top;
		public int right;
		public int bottom;

		public MyRect()
		{
		}

		public MyRect(int left, int top, int right, int bottom)
		{
			set(left, top, right, bottom);
		}

		public MyRect(MyRect other)
		{
			set(other.left, other.top, other.right, other.bottom);
		}

		public void set(int left, int top, int right, int bottom)
		{
			this.left = left;
			this.top = top;
			this.right = right;
			this.bottom = bottom;
		}

		public void shift(int dx, int dy)
		{
			left += dx;
			right += dx;
			top += dy;
			bottom += dy;
		}

		public virtual int width()
		{
			return right - left + 1;
		}

		public virtual int height()
		{
			return bottom - top + 1;
		}

		public int square()
		{
			return width() * height();
		}

		public bool inside(Vector2INT p, int margin = 0)
		{
			return p.x >= left + margin && p.x <= right - margin && p.y >= top + margin && p.y <= bottom - margin;
		}

		/// <summary>
		/// True when the two rects share more than a wall line.
		/// </summary>
		public bool overlaps(MyRect o)
		{
			int ix = Mathf.Min(right, o.right) - Mathf.Max(left, o.left) + 1;
			int iy = Mathf.Min(bottom, o.bottom) - Mathf.Max(top, o.top) + 1;
			return ix >= 2 && iy >= 2;
		}
	}

	public class RoomSizeCategory
	{
		public static RoomSizeCategory NORMAL = new RoomSizeCategory(4, 10, 1);
		public static RoomSizeCategory LARGE = new RoomSizeCategory(10, 14, 2);
		public static RoomSizeCategory GIANT = new RoomSizeCategory(14, 18, 3);
		public static List<RoomSizeCategory> categories = new List<RoomSizeCategory> { NORMAL, LARGE, GIANT };

		public int minDim;
		public int maxDim;
		public int roomValue;

		public RoomSizeCategory()
		{
		}

		public RoomSizeCategory(int minDim, int maxDim, int roomValue)
		{
			this.minDim = minDim;
			this.maxDim = maxDim;
			this.roomValue = roomValue;
		}

		public void save(ES2Writer writer)
		{
			writer.Write(minDim);
			writer.Write(maxDim);
			writer.Write(roomValue);
		}

		public void load(ES2Reader reader)
		{
			minDim = reader.Read<int>();
			maxDim = reader.Read<int>();
			roomValue = reader.Read<int>();
		}
	}

	/// <summary>
	/// A room includes its wall ring. Connected rooms share a wall line and hold the same Door.
	/// </summary>
	public abstract class Room : MyRect
	{
		public Dictionary<Room, Door> connected = new Dictionary<Room, Door>();

		public Room()
		{
		}

		public Room(MyRect other) : base(other)
		{
		}

		public virtual int minWidth()
		{
			return -1;
		}

		public virtual int maxWidth()
		{
			return -1;
		}

		public virtual int minHeight()
		{
			return -1;
		}

		public virtual int maxHeight()
		{
			return -1;
		}

		public abstract int minConnections(int direction);

		public abstract int maxConnections(int direction);

		public abstract void paint(ILevelTheme level);

		public int curConnections(int direction)
		{
			if (direction == Direction.ALL)
			{
				return connected.Count;
			}
			int n = 0;
			foreach (Door door in connected.Values)
			{
				if ((direction == Direction.LEFT && door.x == left) || (direction == Direction.RIGHT && door.x == right)
					|| (direction == Direction.TOP && door.y == top) || (direction == Direction.BOTTOM && door.y == bottom))
				{
					n++;
				}
			}
			return n;
		}

		public bool canConnect(int direction)
		{
			return curConnections(Direction.ALL) < maxConnections(Direction.ALL) && curConnections(direction) < maxConnections(direction);
		}

		/// <summary>
		/// A uniform point of the rect shrunk by m; a margin past the middle gives the centre line.
		/// </summary>
		public Vector2INT random(int m = 1)
		{
			return new Vector2INT(rangeInside(left, right, m), rangeInside(top, bottom, m));
		}

		static int rangeInside(int lo, int hi, int m)
		{
			if (lo + m > hi - m)
			{
				return (lo + hi) / 2;
			}
			return RandomExt.IntRange(lo + m, hi - m);
		}

		public Vector2INT center()
		{
			int x = (left + right) / 2 + (((left + right) % 2 != 0) ? RandomExt.Int(2) : 0);
			int y = (top + bottom) / 2 + (((top + bottom) % 2 != 0) ? RandomExt.Int(2) : 0);
			return new Vector2INT(x, y);
		}

		/// <summary>
		/// A random point on the ring at margin m, i.e. a floor cell along the wall when m is 1.
		/// </summary>
		public Vector2INT randomBesideWall(int m = 1)
		{
			switch (RandomExt.IntRange(Direction.LEFT, Direction.BOTTOM))
			{
				case Direction.LEFT:
					return new Vector2INT(left + m, rangeInside(top, bottom, m));
				case Direction.RIGHT:
					return new Vector2INT(right - m, rangeInside(top, bottom, m));
				case Direction.TOP:
					return new Vector2INT(rangeInside(left, right, m), top + m);
				default:
					return new Vector2INT(rangeInside(left, right, m), bottom - m);
			}
		}

		public List<Vector2INT> getPoints(int m = 0)
		{
			List<Vector2INT> points = new List<Vector2INT>();
			for (int y = top + m; y <= bottom - m; y++)
			{
				for (int x = left + m; x <= right - m; x++)
				{
					points.Add(new Vector2INT(x, y));
				}
			}
			return points;
		}

		public virtual List<Vector2INT> waterPlaceablePoints()
		{
			return getPoints(1);
		}

		public virtual List<Vector2INT> grassPlaceablePoints()
		{
			return getPoints(1);
		}

		/// <summary>
		/// Read from the map, so a door opened with a key no longer counts.
		/// </summary>
		public bool isLocked()
		{
			Level level = World.instance.getLevel();
			foreach (Door door in connected.Values)
			{
				int cell = level.point2Cell(door);
				if (level.isCellValid(cell) && level.map[cell].type == Tiles.LOCKED_DOOR)
				{
					return true;
				}
			}
			return false;
		}

		public virtual void save(ES2Writer writer)
		{
			writer.Write(left);
			writer.Write(top);
			writer.Write(right);
			writer.Write(bottom);
		}

		public virtual void load(ES2Reader reader)
		{
			left = reader.Read<int>();
			top = reader.Read<int>();
			right = reader.Read<int>();
			bottom = reader.Read<int>();
		}
	}
}
