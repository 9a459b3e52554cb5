using UnityEngine;

namespace RogueLevel
{
	/// <summary>
	/// The level as the rooms see it while they paint.
	/// </summary>
	public interface ILevelTheme
	{
		int point2Cell(Vector2INT p);
		int getEntrance();
		void setEntrance(int cell);
		int getExit();
		void setExit(int cell);
		int getCellType(int cell);
		void setCellType(int cell, int type, bool createRandomVisual);
		int depth();
		void addSpecialItemToSpawn(string itemName);
		void addDoor(Door door);
		bool hasItem(int cell);
		Item createItemInCell(string itemName, int cell, int amount);
	}

	/// <summary>
	/// Cell types by the names the one-room-per-file classes use; the values are Tiles kinds.
	/// </summary>
	public static class CellType
	{
		public const int wall = Tiles.WALL;
		public const int basic = Tiles.EMPTY;
		public const int tile = Tiles.EMPTY_SP;
		// A blocking fence: JailRoom draws it as the partition around its locked door.
		public const int grass = Tiles.FENCE;
		public const int theater_carpet = Tiles.EMPTY;
		public const int ShadowField = Tiles.ABSORB_LIGHT_FLOOR;
		public const int astralField = Tiles.CHESS_BLACK_FLOOR;
		public const int Theater_Tile2 = Tiles.CHESS_WHITE_FLOOR;
		// No room paints it, so the Overmind lays no eggs.
		public const int NativeFloor = Tiles.EMPTY_DECO;
	}

	/// <summary>
	/// Writes cell types through ILevelTheme.setCellType; rects are inclusive.
	/// </summary>
	public static class Painter
	{
		public static void set(ILevelTheme level, int cell, int v)
		{
			level.setCellType(cell, v, false);
		}

		public static void set(ILevelTheme level, Vector2INT p, int v)
		{
			set(level, level.point2Cell(p), v);
		}

		public static void fill(ILevelTheme level, int x, int y, int w, int h, int v)
		{
			for (int j = y; j < y + h; j++)
			{
				for (int i = x; i < x + w; i++)
				{
					set(level, new Vector2INT(i, j), v);
				}
			}
		}

		public static void fill(ILevelTheme level, MyRect r, int v)
		{
			fill(level, r.left, r.top, r.width(), r.height(), v);
		}

		public static void fill(ILevelTheme level, MyRect r, int m, int v)
		{
			fill(level, r.left + m, r.top + m, r.width() - 2 * m, r.height() - 2 * m, v);
		}

		public static void drawLine(ILevelTheme level, Vector2INT from, Vector2INT to, int v)
		{
			int dx = to.x - from.x;
			int dy = to.y - from.y;
			int steps = Mathf.Max(Mathf.Abs(dx), Mathf.Abs(dy));
			for (int i = 0; i <= steps; i++)
			{
				int x = from.x + (steps == 0 ? 0 : Mathf.RoundToInt((float)dx * i / steps));
				int y = from.y + (steps == 0 ? 0 : Mathf.RoundToInt((float)dy * i / steps));
				set(level, new Vector2INT(x, y), v);
			}
		}

		/// <summary>
		/// Paints n cells inward from a wall point, starting one cell inside.
		/// </summary>
		public static void drawInside(ILevelTheme level, Room r, Vector2INT from, int n, int v)
		{
			int dx = 0;
			int dy = 0;
			if (from.x == r.left)
			{
				dx = 1;
			}
			else if (from.x == r.right)
			{
				dx = -1;
			}
			else if (from.y == r.top)
			{
				dy = 1;
			}
			else if (from.y == r.bottom)
			{
				dy = -1;
			}
			for (int i = 1; i <= n; i++)
			{
				set(level, new Vector2INT(from.x + dx * i, from.y + dy * i), v);
			}
		}
	}
}
