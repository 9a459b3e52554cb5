using System.Collections.Generic;
using UnityEngine;
using RogueLevel;

/// <summary>
/// The map of one floor: cells in row-major order (cell = x + y*width, +width is up), entrance and
/// exit, and the grid helpers the rest of the game uses.
/// </summary>
public abstract class Level : MonoBehaviour, ILevelTheme
{
	/// <summary>
	/// Upper-case names of Tiles kinds, used by the dungeon rooms.
	/// </summary>
	public static class CellType
	{
		public const int CHASM = Tiles.CHASM;
		public const int EMPTY = Tiles.EMPTY;
		public const int WALL = Tiles.WALL;
		public const int ENTRANCE = Tiles.ENTRANCE;
		public const int EXIT_OPEN = Tiles.EXIT;
		public const int BOARD = Tiles.EMPTY_SP;
		public const int SMALL_FIRE = Tiles.WC_FLOOR;
		public const int TOILET = Tiles.TOILET_FLOOR;
		public const int MIRROR = Tiles.DECO_TALL_01;
		public const int FIRE = Tiles.FIRE_TRAP;
		public const int ACID = Tiles.CORROSION_TRAP;
		public const int FLOWERS = Tiles.GRASS;
	}

	public static int[] NEIGHBOURS4;
	public static int[] NEIGHBOURS8;
	public static int[] NEIGHBOURS9;
	public static bool[] passableTemp;

	public List<LevelCell> map;
	public int entrance;
	public int exit;

	protected World world;
	protected List<string> specialItems = new List<string>();
	protected List<Door> extraDoors = new List<Door>();

	int w;
	int h;
	bool materialized = false;

	public void setWorld(World w)
	{
		world = w;
	}

	public abstract void create(World w);

	public virtual void createMobs(World w)
	{
	}

	public virtual void createItems(World w)
	{
	}

	/// <summary>
	/// Sets the size and rebuilds the width-dependent statics.
	/// </summary>
	protected void setSize(int width, int height)
	{
		w = width;
		h = height;
		NEIGHBOURS4 = new int[] { w, 1, -w, -1 };
		NEIGHBOURS8 = new int[] { 1, -1, w, -w, 1 + w, 1 - w, -1 + w, -1 - w };
		NEIGHBOURS9 = new int[] { 0, 1, -1, w, -w, 1 + w, 1 - w, -1 + w, -1 - w };
		passableTemp = new bool[w * h];
	}

	/// <summary>
	/// resetScene, then one cell per index made by the world, with flags from its type.
	/// </summary>
	protected void createCells(int[] types)
	{
		world.resetScene(length());
		map = new List<LevelCell>(length());
		for (int i = 0; i < length(); i++)
		{
			LevelCell cell = world.createLevelCell(i, types == null ? Tiles.WALL : types[i]);
			setCellFlag(cell);
			map.Add(cell);
		}
		materialized = false;
	}

	public int width()
	{
		return w;
	}

	public int height()
	{
		return h;
	}

	public int length()
	{
		return w * h;
	}

	public bool isCellValid(int cell)
	{
		return cell >= 0 && cell < length();
	}

	public bool insideMap(int cell)
	{
		int x = cell % w;
		int y = cell / w;
		return isCellValid(cell) && x > 0 && x < w - 1 && y > 0 && y < h - 1;
	}

	public int distance(int a, int b)
	{
		return Mathf.Max(Mathf.Abs(a % w - b % w), Mathf.Abs(a / w - b / w));
	}

	public bool adjacent(int a, int b)
	{
		return distance(a, b) == 1;
	}

	public int point2Cell(int x, int y)
	{
		if (x < 0 || y < 0 || x >= w || y >= h)
		{
			return -1;
		}
		return x + y * w;
	}

	public int point2Cell(Vector2INT p)
	{
		return point2Cell(p.x, p.y);
	}

	public Vector2INT cell2Point(int cell)
	{
		return new Vector2INT(cell % w, cell / w);
	}

	public int getCellX(int cell)
	{
		return cell % w;
	}

	public int getCellY(int cell)
	{
		return cell / w;
	}

	public int[] getNeighbours8()
	{
		return NEIGHBOURS8;
	}

	public LevelCell getLeftNeighbour(LevelCell cell)
	{
		return cell.index % w > 0 ? map[cell.index - 1] : null;
	}

	public LevelCell getRightNeighbour(LevelCell cell)
	{
		return cell.index % w < w - 1 ? map[cell.index + 1] : null;
	}

	public LevelCell getAboveNeighbour(LevelCell cell)
	{
		return cell.index / w < h - 1 ? map[cell.index + w] : null;
	}

	public LevelCell getBelowNeighbour(LevelCell cell)
	{
		return cell.index / w > 0 ? map[cell.index - w] : null;
	}

	public void setCellFlag(LevelCell cell)
	{
		int f = Tiles.flags[cell.type];
		cell.passable = (f & Tiles.PASSABLE) != 0;
		cell.losBlocking = (f & Tiles.LOS_BLOCKING) != 0;
		cell.flamable = (f & Tiles.FLAMABLE) != 0;
		cell.avoid = (f & Tiles.AVOID) != 0;
		cell.pit = (f & Tiles.PIT_OR_CAN_FLY_THROUGH) != 0;
	}

	/// <summary>
	/// Draws every cell once all types are final: sprite, flags and visuals, then the upper layer.
	/// </summary>
	public void materialize()
	{
		materialize(true);
	}

	void materialize(bool randomVisual)
	{
		foreach (LevelCell cell in map)
		{
			world.setLevelCellType(cell, cell.type, randomVisual && RandomExt.Float() < Design.TileRandomVisualChance);
		}
		foreach (LevelCell cell in map)
		{
			world.updateVisual(cell, cell.type);
		}
		materialized = true;
	}

	public void updateFieldOfView(Character ch)
	{
		foreach (LevelCell cell in map)
		{
			cell.fieldOfView = false;
		}
		int pos = ch.getPos();
		ShadowCaster.castShadow(pos % w, pos / w, this, ch.getViewDistance());
	}

	/// <summary>
	/// A passable cell the hero does not see and no object stands on; the last try is kept when
	/// none is found.
	/// </summary>
	public int randomRespawnCell(World wd)
	{
		int cell = entrance;
		for (int i = 0; i < 500; i++)
		{
			int c = RandomExt.Int(length());
			if (map[c].passable && map[c].type != Tiles.ENTRANCE && map[c].type != Tiles.EXIT)
			{
				cell = c;
				if (!wd.Visible(c) && wd.findInCell<BaseObject>(c) == null)
				{
					break;
				}
			}
		}
		return cell;
	}

	public int randomDestination()
	{
		for (int i = 0; i < 500; i++)
		{
			int c = RandomExt.Int(length());
			if (map[c].passable)
			{
				return c;
			}
		}
		return entrance;
	}

	/// <summary>
	/// The nearest passable cell with no object (other than ignore) in growing rings; the cell
	/// itself when there is none.
	/// </summary>
	public int findEmptyCellAround(int cell, BaseObject ignore = null)
	{
		int found = searchAround(cell, 1, ignore, null);
		return found >= 0 ? found : cell;
	}

	public int findPassableCellAround(int cell)
	{
		return findEmptyCellAround(cell);
	}

	/// <summary>
	/// Where a dropped item lands: the cell itself when nothing else lies there, else the nearest
	/// free passable cell around it.
	/// </summary>
	public int findEmptyCellAroundMyself(Item self, int cell, BaseObject centerObjToBeDestroy)
	{
		int found = searchAround(cell, 0, self, centerObjToBeDestroy);
		return found >= 0 ? found : cell;
	}

	int searchAround(int cell, int fromRing, BaseObject ignore1, BaseObject ignore2)
	{
		int cx = cell % w;
		int cy = cell / w;
		int maxRing = Mathf.Max(w, h);
		for (int r = fromRing; r <= maxRing; r++)
		{
			List<int> ring = new List<int>();
			for (int y = cy - r; y <= cy + r; y++)
			{
				for (int x = cx - r; x <= cx + r; x++)
				{
					int c = point2Cell(x, y);
					if (c < 0 || Mathf.Max(Mathf.Abs(x - cx), Mathf.Abs(y - cy)) != r)
					{
						continue;
					}
					if ((r == 0 || map[c].passable) && isFree(c, ignore1, ignore2))
					{
						ring.Add(c);
					}
				}
			}
			if (ring.Count > 0)
			{
				return ring[RandomExt.Int(ring.Count)];
			}
		}
		return -1;
	}

	bool isFree(int cell, BaseObject ignore1, BaseObject ignore2)
	{
		foreach (BaseObject obj in world.getBaseObjectsInCell(cell))
		{
			if (obj != ignore1 && obj != ignore2)
			{
				return false;
			}
		}
		return true;
	}

	public void sealLevelExit()
	{
		if (isCellValid(exit))
		{
			setCellType(exit, Tiles.LOCKED_EXIT, false);
		}
	}

	// ILevelTheme

	public int getEntrance()
	{
		return entrance;
	}

	public void setEntrance(int cell)
	{
		entrance = cell;
	}

	public int getExit()
	{
		return exit;
	}

	public void setExit(int cell)
	{
		exit = cell;
	}

	public int getCellType(int cell)
	{
		return map[cell].type;
	}

	/// <summary>
	/// Type and flags only while the floor is built; the world redraws the cell once it is shown.
	/// </summary>
	public void setCellType(int cell, int type, bool createRandomVisual)
	{
		LevelCell c = map[cell];
		if (materialized)
		{
			world.setLevelCellType(c, type, createRandomVisual);
			world.updateMapCell(cell);
			return;
		}
		c.type = type;
		setCellFlag(c);
		if (createRandomVisual)
		{
			Tiles.createRandomVisual(c);
		}
	}

	public int depth()
	{
		return world.Depth;
	}

	public void addSpecialItemToSpawn(string itemName)
	{
		specialItems.Add(itemName);
	}

	public void addDoor(Door door)
	{
		extraDoors.Add(door);
	}

	public bool hasItem(int cell)
	{
		return world.existItem(cell);
	}

	public Item createItemInCell(string itemName, int cell, int amount = 1)
	{
		return world.createItemInCell(itemName, cell, amount);
	}

	public virtual void save(ES2Writer writer)
	{
		writer.Write(w);
		writer.Write(h);
		writer.Write(entrance);
		writer.Write(exit);
		foreach (LevelCell cell in map)
		{
			writer.Write(cell.type);
			writer.Write(cell.visualType);
			writer.Write(cell.visited);
			writer.Write(cell.mapped);
		}
	}

	/// <summary>
	/// Rebuilds the floor: size, resetScene, the cells with their saved state, then draws them.
	/// </summary>
	public virtual void load(ES2Reader reader)
	{
		setSize(reader.Read<int>(), reader.Read<int>());
		entrance = reader.Read<int>();
		exit = reader.Read<int>();
		createCells(null);
		foreach (LevelCell cell in map)
		{
			cell.type = reader.Read<int>();
			cell.visualType = reader.Read<int>();
			cell.visited = reader.Read<bool>();
			cell.mapped = reader.Read<bool>();
			setCellFlag(cell);
		}
		materialize(false);
	}
}
