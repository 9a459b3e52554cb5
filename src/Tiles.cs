/*
 * Defines integer tile ids, a bit-flag table indexed by tile id, and the rules that turn a map
 * cell into sprite names. The static constructor fills flags once, and some entries copy others,
 * so an entry must be set before it is copied. getTileSpriteName picks a cell's base sprite from
 * its type, visualType and neighbours, and hands walls, doors, chasms and water to the stitch
 * helpers. getTileVisual picks the overlay drawn on a cell, mostly from the cell at pos - width.
 * The map is a flat list of rows of level.width() cells, so horizontal neighbours are ±1, guarded
 * by modulo column checks, and vertical ones are ±width; every base name is prefixed with the
 * folder from getTilesDir.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tiles {
	/// <summary>
	/// Marks a position with no cell. The neighbour lookups pass it, or the equal -1, for steps off
	/// the map edge, and wallUnStitcheable lists it so an edge counts as wall.
	/// </summary>
	public const int NULL_TILE = -1;
	public const int CHASM = 0;
	public const int EMPTY = 1;
    public const int GRASS = 2;
    public const int EMPTY_WELL = 3;
	public const int WALL = 4;
	public const int DOOR = 5;
	public const int OPEN_DOOR = 6;
	public const int ENTRANCE = 7;
	public const int EXIT = 8;
	public const int EMBERS = 9;
	public const int LOCKED_DOOR = 10;
	public const int PEDESTAL = 11;
	public const int WALL_DECO = 12;
	public const int BARRICADE = 13;
	public const int EMPTY_SP = 14;
	public const int HIGH_GRASS = 15;
	public const int SECRET_DOOR = 16;
	public const int TOXIC_TRAP = 17;
	public const int SECRET_TOXIC_TRAP = 18;
	public const int FIRE_TRAP = 19;
	public const int SECRET_FIRE_TRAP = 20;
    public const int PARALYTIC_TRAP = 21;
    public const int SECRET_PARALYTIC_TRAP = 22;
    public const int INACTIVE_TRAP = 23;
    public const int EMPTY_DECO = 24;
    public const int LOCKED_EXIT = 25;
    public const int UNLOCKED_EXIT = 26;
    public const int POISON_TRAP = 27;
    public const int SECRET_POISON_TRAP = 28;
    public const int SIGN = 29;
    public const int ALARM_TRAP = 30;
    public const int SECRET_ALARM_TRAP = 31;
    public const int LIGHTNING_TRAP = 32;
    public const int SECRET_LIGHTNING_TRAP = 33;
    public const int WELL = 34;
    public const int FENCE = 35;
    public const int GRIPPING_TRAP = 37;
    public const int SECRET_GRIPPING_TRAP = 38;
    public const int SUMMONING_TRAP = 39;
    public const int SECRET_SUMMONING_TRAP = 40;
    public const int BOOKSHELF = 41;
    public const int ALCHEMY = 42;
    public const int CHASM_FLOOR = 43;
    public const int CHASM_FLOOR_SP = 44;
    public const int CHASM_WALL = 45;
    public const int CHASM_WATER = 46;
    public const int ABSORB_LIGHT_FLOOR = 47;
    public const int CHESS_BLACK_FLOOR = 48;
    public const int CHESS_WHITE_FLOOR = 49;
    public const int WC_FLOOR = 50;
    public const int TOILET_FLOOR = 51;
    public const int BAR_FLOOR = 52;

    /// <summary>
    /// DECO_TALL_START and DECO_TALL_01 share 128, and DECO_TALL_END equals DECO_TALL_10 at 137;
    /// getTileVisual treats every id from START to END inclusive as a tall decoration.
    /// </summary>
    public const int DECO_TALL_START = 128;
    public const int DECO_TALL_01 = 128;
    public const int DECO_TALL_02 = 129;
    public const int DECO_TALL_03 = 130;
    public const int DECO_TALL_04 = 131;
    public const int DECO_TALL_05 = 132;
    public const int DECO_TALL_06 = 133;
    public const int DECO_TALL_07 = 134;
    public const int DECO_TALL_08 = 135;
    public const int DECO_TALL_09 = 136;
    public const int DECO_TALL_10 = 137;
    public const int DECO_TALL_END = 137;
    public const int DECO_01 = 138;
    public const int DECO_02 = 139;

    /// <summary>
    /// Ids from 256 up still index flags, which holds 512 entries.
    /// </summary>
    public const int DEAD_BODIES = 256;
    public const int TELEPORT = 257;
    public const int CORROSION_TRAP = 258;
    public const int OIL_TRAP = 259;
    public const int ELECTRIC_TRAP = 260;
    public const int EXPLOSION_TRAP = 261;
    public const int SERUM_TRAP = 262;
    public const int STEALTH_TRAP = 263;
    /// <summary>
    /// Together with LIQUID, this bounds the loop in the static constructor that copies WATER's
    /// flags onto the unset indices 48 through 63.
    /// </summary>
    public const int WATER_TILES = 48;
    /// <summary>
    /// WATER is also the base of the water sprite index: stitchWaterTile adds a 4-bit neighbour
    /// mask to 63, and getTileSpriteName subtracts 63 again.
    /// </summary>
    public const int WATER = 63;

	/* TILE FLAGS */
    public const int PASSABLE = 1 << 0;
    public const int LOS_BLOCKING = 1 << 1;
    public const int FLAMABLE = 1 << 2;
    public const int SECRET = 1 << 3;
    public const int SOLID = 1 << 4;
    public const int AVOID = 1 << 5;
    public const int LIQUID = 1 << 6;
    public const int PIT_OR_CAN_FLY_THROUGH = 1 << 7;
    public const int UNSTITCHABLE = 1 << 8;
    public const int LIGHT_ABSORB = 1 << 9;
    public const int HUMAN_DAMAGE = 1 << 10;
    public const int ZOMBIE_DAMAGE = 1 << 11;

    /// <summary>
    /// The size comes from LIGHT_ABSORB's value, 1 &lt;&lt; 9 = 512, so any tile id from 0 to 511
    /// can index it; an id that is never assigned reads 0, meaning no flags.
    /// </summary>
    public static int[] flags = new int[LIGHT_ABSORB];
    /// <summary>
    /// Maps the tile type found at index + width of a chasm cell to the chasm edge sprite drawn
    /// there; stitchChasmTile gives plain chasm for any type not listed.
    /// </summary>
    public static Dictionary<int,string> chasmStitcheable = new Dictionary<int,string>{
        {Tiles.EMPTY,"chasm_floor"},
        {Tiles.GRASS,"chasm_floor"},
        {Tiles.EMBERS,"chasm_floor"},
        {Tiles.EMPTY_WELL,"chasm_floor"},
        {Tiles.HIGH_GRASS,"chasm_floor"},
        {Tiles.EMPTY_DECO,"chasm_floor"},
        {Tiles.SIGN,"chasm_floor"},
        {Tiles.DECO_TALL_START,"chasm_floor"},
        {Tiles.DECO_TALL_02,"chasm_floor"},
        {Tiles.DECO_01,"chasm_floor"},
        {Tiles.DECO_02,"chasm_floor"},
        {Tiles.INACTIVE_TRAP,"chasm_floor"},
        {Tiles.BOOKSHELF,"chasm_floor"},
        {Tiles.BARRICADE,"chasm_floor"},
        {Tiles.PEDESTAL,"chasm_floor"},
        
        {Tiles.EMPTY_SP,"chasm_floor_sp"},

        {Tiles.WALL,"chasm_wall"},
        {Tiles.DOOR,"chasm_wall"},
        {Tiles.OPEN_DOOR,"chasm_wall"},
        {Tiles.LOCKED_DOOR,"chasm_wall"},
        {Tiles.WALL_DECO,"chasm_wall"},

        {Tiles.WATER,"chasm_water"},
    };
    /// <summary>
    /// Neighbour types that make stitchWaterTile set the edge bit for that side of a water cell.
    /// </summary>
    public static HashSet<int> waterStitcheable = new HashSet<int>{
        {Tiles.EMPTY},
        {Tiles.GRASS},
        {Tiles.EMBERS},
        {Tiles.EMPTY_WELL},
        {Tiles.ENTRANCE},
        {Tiles.EXIT},
        {Tiles.BARRICADE},
        {Tiles.HIGH_GRASS},
        {Tiles.INACTIVE_TRAP},
        {Tiles.EMPTY_DECO},
        {Tiles.SIGN},
        {Tiles.FENCE},
        {Tiles.WELL},
        {Tiles.DECO_TALL_START},
        {Tiles.DECO_TALL_02},
        {Tiles.DECO_TALL_04},
        {Tiles.DECO_TALL_05},
        {Tiles.DECO_TALL_06},
        {Tiles.DECO_TALL_07},
        {Tiles.DECO_TALL_08},
        {Tiles.DECO_TALL_09},
        {Tiles.DECO_TALL_END},
        {Tiles.ALCHEMY},

        {Tiles.DOOR},
        {Tiles.OPEN_DOOR},
        {Tiles.LOCKED_DOOR},
    };

    /// <summary>
    /// Tiles that join with a wall, so they add no open-side bit in the wall, internal-wall and
    /// overhang stitching. NULL_TILE is included so that the map edge behaves as wall.
    /// </summary>
    static int[] wallUnStitcheable = {Tiles.WALL,Tiles.WALL_DECO,Tiles.SECRET_DOOR,Tiles.BOOKSHELF, Tiles.NULL_TILE};

    /// <summary>
    /// Offsets into the numbered wall_over_ sprites: a name is built from 1 + offset, formatted to
    /// two digits, so WALL_OVERHANG gives wall_over_01 and DOOR_OVERHANG gives wall_over_22. The
    /// sideways door offsets step by 4, so the two edge bits added in stitchWallOverhangTile stay
    /// inside each group.
    /// </summary>
    const int WALLS_OVERHANG = 0;
    public const int WALL_OVERHANG = 0;
    public const int DOOR_SIDEWAYS_OVERHANG = 4; //Y
    public const int DOOR_SIDEWAYS_OVERHANG_OPEN = 8; //Y
    public const int DOOR_SIDEWAYS_OVERHANG_LOCKED = 12; //Y
    public const int WALL_OVERHANG_WOODEN = 16;
    public const int DOOR_OVERHANG = 21; //Y
    public const int DOOR_OVERHANG_OPEN = 22; //Y
    public const int DOOR_SIDEWAYS = 23; //Y
    public const int DOOR_SIDEWAYS_LOCKED = 24; //Y
    public const int STATUE_OVERHANG = 26;
    public const int BARRICADE_OVERHANG = WALL_OVERHANG+27;
    public const int HIGH_GRASS_OVERHANG = WALL_OVERHANG+28;
    public const int HIGH_GRASS_OVERHANG_ALT = WALL_OVERHANG+32;
    /// <summary>
    /// The types isDoorTile accepts; getWallTile uses it to give a wall over a door the wall_door
    /// sprite.
    /// </summary>
    static int[] doorTiles = {Tiles.DOOR,Tiles.LOCKED_DOOR,Tiles.OPEN_DOOR};

	/// <summary>
	/// Runs once before the class is first used. Entries built from other entries (WALL_DECO,
	/// EMPTY_SP, BOOKSHELF, the chasm variants, the special floors) read the source entry at that
	/// moment, so each source must be assigned earlier in this block.
	/// </summary>
	static Tiles() {
        /* BASIC TILE TYPES */
        flags[CHASM] = AVOID | PIT_OR_CAN_FLY_THROUGH | UNSTITCHABLE;
        flags[EMPTY] = PASSABLE;
		flags[GRASS] = PASSABLE | FLAMABLE;
        flags[EMPTY_WELL] = PASSABLE;
        // WATER is set early because the loop near the end copies its flags into the unset entries
        // from 48 to 63.
        flags[WATER] = LIQUID | PASSABLE | UNSTITCHABLE;
        flags[WALL] = LOS_BLOCKING | SOLID | UNSTITCHABLE;
		flags[DOOR] = PASSABLE | LOS_BLOCKING | FLAMABLE | SOLID | UNSTITCHABLE;
        flags[OPEN_DOOR] = PASSABLE | FLAMABLE | UNSTITCHABLE;
        flags[ENTRANCE] = PASSABLE;
        flags[EXIT] = PASSABLE;
        flags[EMBERS] = PASSABLE;
        flags[LOCKED_DOOR] = LOS_BLOCKING | SOLID | UNSTITCHABLE;
        flags[PEDESTAL] = PASSABLE | UNSTITCHABLE;
        flags[WALL_DECO] = flags[WALL];
        flags[BARRICADE] = FLAMABLE | LOS_BLOCKING | SOLID;
        flags[EMPTY_SP] = flags[EMPTY] | UNSTITCHABLE;
        flags[HIGH_GRASS] = PASSABLE | FLAMABLE | LOS_BLOCKING;
        flags[EMPTY_DECO] = flags[EMPTY];
        flags[LOCKED_EXIT] = SOLID | UNSTITCHABLE;
        flags[UNLOCKED_EXIT] = PASSABLE;
        flags[SIGN] = FLAMABLE | PASSABLE;
        flags[FENCE] = SOLID | PIT_OR_CAN_FLY_THROUGH;
        flags[WELL] = AVOID;
        
        flags[DECO_TALL_START] = SOLID;
        flags[DECO_TALL_02] = flags[DECO_TALL_START];
        // DECO_TALL_03 is the only passable tall decoration; the others copy DECO_TALL_START's
        // SOLID.
        flags[DECO_TALL_03] = PASSABLE;
        flags[DECO_TALL_04] = flags[DECO_TALL_START];
        flags[DECO_TALL_05] = flags[DECO_TALL_START];
        flags[DECO_TALL_06] = flags[DECO_TALL_START];
        flags[DECO_TALL_07] = flags[DECO_TALL_START];
        flags[DECO_TALL_08] = flags[DECO_TALL_START];
        flags[DECO_TALL_09] = flags[DECO_TALL_START];
        flags[DECO_TALL_END] = flags[DECO_TALL_START];
        flags[DECO_01] = flags[DECO_TALL_START];
        flags[DECO_02] = flags[DECO_TALL_START];
        flags[BOOKSHELF] = flags[BARRICADE]|UNSTITCHABLE;
        flags[ALCHEMY] = PASSABLE;

        flags[CHASM_WALL] = flags[CHASM];
        flags[CHASM_FLOOR] = flags[CHASM];
        flags[CHASM_FLOOR_SP] = flags[CHASM];
        flags[CHASM_WATER] = flags[CHASM];

        // WALL_OVERHANG_WOODEN is 16, the same number as SECRET_DOOR, so this writes SECRET_DOOR's
        // entry: wall flags plus SECRET.
        flags[WALL_OVERHANG_WOODEN] = (flags[WALL]|UNSTITCHABLE|SECRET);
        // Each visible trap is AVOID only, without PASSABLE, while its secret twin is PASSABLE |
        // SECRET; discover maps the twin to the visible id.
        flags[TOXIC_TRAP] = AVOID;
        flags[SECRET_TOXIC_TRAP] = PASSABLE|SECRET;
        flags[FIRE_TRAP] = AVOID;
        flags[SECRET_FIRE_TRAP] = PASSABLE|SECRET;
        flags[PARALYTIC_TRAP] = AVOID;
        flags[SECRET_PARALYTIC_TRAP] = PASSABLE|SECRET;  
        flags[POISON_TRAP] = AVOID;
        flags[SECRET_POISON_TRAP] = PASSABLE|SECRET;    
        flags[ALARM_TRAP] = AVOID;
        flags[SECRET_ALARM_TRAP] = PASSABLE|SECRET;     
        flags[LIGHTNING_TRAP] = AVOID; 
        flags[SECRET_LIGHTNING_TRAP] = PASSABLE|SECRET; 
        flags[GRIPPING_TRAP] = AVOID;
        flags[SECRET_GRIPPING_TRAP] = PASSABLE|SECRET;  
        flags[SUMMONING_TRAP] = AVOID;
        flags[SECRET_SUMMONING_TRAP] = PASSABLE|SECRET;  
        flags[INACTIVE_TRAP] = PASSABLE;
        flags[ABSORB_LIGHT_FLOOR] = flags[EMPTY] | LIGHT_ABSORB;

        // The chess floors are plain floor plus one damage bit each: HUMAN_DAMAGE on black and
        // ZOMBIE_DAMAGE on white.
        flags[CHESS_BLACK_FLOOR] = flags[EMPTY] | HUMAN_DAMAGE;
        flags[CHESS_WHITE_FLOOR] = flags[EMPTY] | ZOMBIE_DAMAGE;
        flags[WC_FLOOR] = flags[EMPTY];
        flags[TOILET_FLOOR] = flags[EMPTY];
        flags[BAR_FLOOR] = flags[EMPTY];

        // Covers the unset indices 48 through 63 with WATER's flags; the floors set above at those
        // indices keep their own flags.
        for (int i = WATER_TILES; i < LIQUID; i++) {
            if (flags[i] == 0) flags[i] = flags[WATER];
        }
        // Ids above 255 are set after the loop, which stops at LIQUID's value of 64 and never
        // reaches them.
        flags[DEAD_BODIES] = PASSABLE;
        flags[TELEPORT] = PASSABLE;
        flags[CORROSION_TRAP] = AVOID;
        flags[OIL_TRAP] = AVOID;
        flags[ELECTRIC_TRAP] = AVOID;
        flags[EXPLOSION_TRAP] = AVOID;
        flags[SERUM_TRAP] = PASSABLE;
        flags[STEALTH_TRAP] = PASSABLE;
	}

    /// <summary>
    /// Maps each SECRET_ variant of a door or trap to its visible id; for example, SECRET_FIRE_TRAP
    /// (20) gives FIRE_TRAP (19). Any other value, visible ids included, comes back unchanged, so a
    /// second call changes nothing.
    /// </summary>
    public static int discover(int terr) {
        return ((terr == Tiles.SECRET_DOOR) ? Tiles.DOOR : 
                (terr == Tiles.SECRET_FIRE_TRAP) ? Tiles.FIRE_TRAP : 
                (terr == Tiles.SECRET_PARALYTIC_TRAP) ? 
                Tiles.PARALYTIC_TRAP : (terr == Tiles.SECRET_TOXIC_TRAP) ? 
                Tiles.TOXIC_TRAP : (terr == Tiles.SECRET_ALARM_TRAP) ? 
                Tiles.ALARM_TRAP : (terr == Tiles.SECRET_POISON_TRAP) ? 
                Tiles.POISON_TRAP : (terr == Tiles.SECRET_LIGHTNING_TRAP) ? 
                Tiles.LIGHTNING_TRAP : (terr == Tiles.SECRET_GRIPPING_TRAP) ? 
                Tiles.GRIPPING_TRAP : (terr == Tiles.SECRET_SUMMONING_TRAP) ?
                Tiles.SUMMONING_TRAP : terr);
    }

    /// <summary>
    /// Builds the resource path of a cell's base sprite as folder + "/" + name. A type with no case
    /// logs an error, and EMPTY_DECO leaves the name empty; both return only the folder with a
    /// trailing slash. For HIGH_GRASS the call can write cell.visualType, so it changes the cell as
    /// well as reading it.
    /// </summary>
    public static string getTileSpriteName(Level level, LevelCell cell) {
        string tileName = string.Empty;
        int w = level.width();
        int pos = cell.index;
        switch (cell.type) {
            case CHASM: {
                // Reads the cell at index + width to choose the chasm edge; in the last row it is
                // -1, never a chasm key, so it gives plain "chasm".
                int topType = (cell.index + level.width() < level.length() ? level.map[cell.index + level.width()].type : -1);
                tileName = stitchChasmTile(topType);
                break; }
            case EMPTY:
                // The name is floor followed by visualType, which createRandomVisual sets to a
                // random variant while it is 0.
                tileName = "floor" + cell.visualType;
                break;
            case EMPTY_DECO:
                break;
            case EMPTY_SP:
                tileName = "floor_sp_0";
                break;
            case ABSORB_LIGHT_FLOOR:
                tileName = "floor_a_0";
                break;

            case CHESS_BLACK_FLOOR:
                tileName = "floor12";
                break;
            case CHESS_WHITE_FLOOR:
                tileName = "floor13";
                break;

            case WC_FLOOR:
                tileName = "floor_w_"+cell.visualType;
                break;
            case BAR_FLOOR:
                tileName = "floor7";
                break;
            case TOILET_FLOOR:
                tileName = "floor8";
                break;
            
            case GRASS:
                tileName = "grass";
                break;
            case DECO_TALL_START:
                tileName = "deco_tall_01";
                break;
            case DECO_TALL_02:
                tileName = "deco_tall_02";
                break;
            case DECO_TALL_03:
                tileName = "deco_tall_03";
                break;
            case DECO_TALL_04:
                tileName = "deco_tall_04";
                break;
            case DECO_TALL_05:
                tileName = "deco_tall_05";
                break;
            case DECO_TALL_06:
                tileName = "deco_tall_06";
                break;
            case DECO_TALL_07:
                tileName = "deco_tall_07";
                break;
            case DECO_TALL_08:
                tileName = "deco_tall_08";
                break;
            case DECO_TALL_09:
                tileName = "deco_tall_09";
                break;
            case DECO_TALL_END:
                tileName = "deco_tall_10";
                break;
            case DECO_01:
                tileName = "deco_01";
                break;
            case DECO_02:
                tileName = "deco_02";
                break;
            
            case WALL:
            case WALL_DECO:
            case SECRET_DOOR:
            case BOOKSHELF: {
                // Right, top and left neighbours become -1 (NULL_TILE) where the step would cross
                // the map edge: right in the last column, left in the first column, top in the
                // first row. The top cell is passed to getWallTile as its below argument.
                int rightType = (pos + 1) % w != 0 ? level.map[cell.index + 1].type : -1;
                int topType = (pos - w >= 0 ? level.map[cell.index - level.width()].type : -1);
                int leftType = ((pos % w != 0) ? level.map[cell.index - 1].type : -1);
                tileName = getWallTile(cell.type, cell.index, rightType, topType, leftType);
                // A visualType above 0 replaces the single trailing index digit of the stitched
                // name, so the neighbour bits are dropped; for example, wall1 with visualType 3
                // becomes wall3.
                if (cell.visualType > 0) {
                    tileName = tileName.Substring(0,tileName.Length-1);
                    tileName += cell.visualType;
                }
                break; }
            case DOOR:
            case OPEN_DOOR:
            case LOCKED_DOOR:
                // The cell at index - width is passed as cellBelow without a range check, so a
                // door is expected never to sit in the first row.
                tileName = getDoorTile(cell,level.map[cell.index - level.width()]);
                break;
            case ENTRANCE:
                tileName = "entrance";
                break;
            case EXIT:
                tileName = "exit";
                break;
            case LOCKED_EXIT:
                tileName = "exit_sealed";
                break;
            case FENCE:
                tileName = "fence" + cell.visualType;
                break;
            // Grass not yet marked as alternate has a 30% chance per call of switching. A hit
            // stores visualType 1, so later calls keep the alternate sprite; a miss leaves 0, and
            // the next call rolls again.
            case HIGH_GRASS:
                if (cell.visualType == 1) {
                    tileName = "high_grass_alt";
                }
                else {                    
                    tileName = "high_grass";
                    if (RandomExt.Float() < 0.3f) {
                        tileName = "high_grass_alt";
                        cell.visualType = 1;
                    }
                }
                break;
            case WATER:
                // The neighbour types, in NEIGHBOURS4 order top, right, bottom, left, become a
                // 4-bit mask, and subtracting WATER leaves 0 to 15. For example, stitchable top
                // and left neighbours give 1 + 8 = 9, so the name is water9. No edge check is
                // made, so all four neighbours must exist.
                tileName = "water"+(stitchWaterTile(
                    level.map[cell.index + Level.NEIGHBOURS4[0]].type, //TOP
                    level.map[cell.index + Level.NEIGHBOURS4[1]].type, //RIGHT
                    level.map[cell.index + Level.NEIGHBOURS4[2]].type, //BOTTOM
                    level.map[cell.index + Level.NEIGHBOURS4[3]].type //LEFT
                ) -Tiles.WATER);
                break;
            case FIRE_TRAP:
                tileName = "trap_fire";
                break;
            default:
                Debug.LogError("unknown tile sprite: " + cell.type);
                break;
        }
        return getTilesDir() + "/" + tileName;
    }

    /// <summary>
    /// A random variant is assigned only while visualType is still 0, so a variant is kept once it
    /// is set. EMPTY draws from RandomExt.IntRange(1, 2) and WC_FLOOR from RandomExt.IntRange(0,
    /// 1); other types are left alone.
    /// </summary>
    public static void createRandomVisual(LevelCell cell) {
        switch (cell.type)  {
            case Tiles.EMPTY:
                if (cell.visualType == 0) cell.visualType = RandomExt.IntRange(1,2);
                break;
            case Tiles.WC_FLOOR:
                if (cell.visualType == 0) cell.visualType = RandomExt.IntRange(0,1);
                break;
        }
    }

    /// <summary>
    /// Chooses the tileset folder: tiers 1 to 3 use the outdoor set and other tiers the wooden
    /// house. The lab set overrides both at depth 0 or tier 5.
    /// </summary>
    public static string getTilesDir() {
        bool generic = useOutDoorTileset();
        string dir =  generic ? "2.Outdoor" : "1.WoodenHouse";
        if (useLabTileset()) dir = "3.SecretRoom";
        return "Zombie/" + dir;
    }

    public static bool useOutDoorTileset() {
        int tire = Design.CurrentTire();
        return tire == 1 || tire == 2 || tire == 3;
    }

    public static bool useLabTileset() {
        return World.instance.Depth == 0 || Design.CurrentTire() == 5;
    }

    /// <summary>
    /// Any type not in chasmStitcheable, including the -1 passed for a chasm in the last row, gives
    /// plain chasm.
    /// </summary>
    public static string stitchChasmTile(int aboveType) {
        string tile;
        if (chasmStitcheable.TryGetValue(aboveType,out tile)) return tile;
        return "chasm";
    }

    /// <summary>
    /// Starts at WATER (63) and adds 1, 2, 4 and 8 for a stitchable top, right, bottom and left, so
    /// the result runs from 63 to 78. For example, stitchable right and bottom neighbours give 63 +
    /// 2 + 4 = 69.
    /// </summary>
    public static int stitchWaterTile(int top, int right, int bottom, int left) {
        int index = WATER;
        if (waterStitcheable.Contains(top)) index += 1;
        if (waterStitcheable.Contains(right)) index += 2;
        if (waterStitcheable.Contains(bottom)) index += 4;
        if (waterStitcheable.Contains(left)) index += 8;
        return index;
    }

    /// <summary>
    /// A linear check against the five wallUnStitcheable entries; true means the tile joins with a
    /// wall.
    /// </summary>
    public static bool getWallUnStitcheable(int tile) {
        foreach (int t in wallUnStitcheable) {
            if (tile == t) return true;
        }
        return false;
    }

    /// <summary>
    /// A door in the below argument takes precedence over the tile type and gives wall_door. Any
    /// tile other than a wall, secret door, wall deco or bookshelf returns error with no index. The
    /// index adds 1 when right is not wall-like and 2 when left is not; for example, floor on the
    /// right and wall on the left give wall1.
    /// </summary>
    public static string getWallTile(int tile, int pos, int right, int below, int left) {
        int index = 0;
        string spriteName = "";
        if (isDoorTile(below)) {
            spriteName = "wall_door";
        }
        else if (tile == WALL || tile == SECRET_DOOR) {
            spriteName = "wall";
        }
        else if (tile == WALL_DECO) {
            spriteName = "wall";
        }
        else if (tile == BOOKSHELF) {
            spriteName = "wall_bookshelf";
        }
        else {
            return "error";
        }
        if (!getWallUnStitcheable(right)) index += 1;
        if (!getWallUnStitcheable(left)) index += 2;
        spriteName = getRandomWallVisual(spriteName,index);
        return spriteName;
    }

    /// <summary>
    /// Only a plain wall with wall-like tiles on both sides (index 0) may be swapped, with a 15%
    /// chance, for a variant from RandomExt.Int(4, 7); every other name keeps its stitch index.
    /// </summary>
    static string getRandomWallVisual(string spriteName, int index) {
        if (spriteName == "wall" && index == 0 && RandomExt.Float() < 0.15f) index = RandomExt.Int(4,7 );
        return spriteName + index;
    } 

    public static bool isDoorTile(int tile) {
        foreach (int t in doorTiles) {
            if (tile == t) return true;
        }
        return false; 
    }

    /// <summary>
    /// A wall-like cellBelow takes precedence and gives door_sideways for open, closed and locked
    /// doors alike. Otherwise the door's own type picks the name, and a type that is not a door
    /// keeps not found. A visualType above 0 is appended.
    /// </summary>
    public static string getDoorTile(LevelCell cell, LevelCell cellBelow) {
        string tile = "not found";
        if (getWallUnStitcheable(cellBelow.type)) {
            tile = "door_sideways";
        }
        else if (cell.type == Tiles.DOOR) { 
            tile = "door_closed";
        }
        else if (cell.type == Tiles.OPEN_DOOR) {
            tile = "door_open";
        }
        else if (cell.type == Tiles.LOCKED_DOOR) {
            tile = "door_locked";
        }
        if (cell.visualType > 0) tile += cell.visualType; 
        return tile;
    }

    /// <summary>
    /// Each side that is not wall-like adds a bit: right 1, rightBelow 2, leftBelow 4 and left 8.
    /// The name uses 1 + mask in two digits, giving 01 to 16; for example, open right and left give
    /// 1 + 9 = 10, so the name is wall_in_10. A bookshelf on the tile or in below switches to the
    /// wall_in_w_ set.
    /// </summary>
    public static string stitchInternalWallTile(int tile, int right, int rightBelow, int below, int leftBelow, int left) {
        string spriteName;
        int index = 0;
        if (tile == Tiles.BOOKSHELF || below == Tiles.BOOKSHELF) {
            spriteName = "wall_in_w_";
        }
        else {
            spriteName = "wall_in_";
        }
        if (!getWallUnStitcheable(right)) index += 1;
        if (!getWallUnStitcheable(rightBelow)) index += 2;
        if (!getWallUnStitcheable(leftBelow)) index += 4;
        if (!getWallUnStitcheable(left)) index += 8;
        return spriteName + (1 + index).ToString("00");
    }

    /// <summary>
    /// Starts from the overhang group for a door tile, or the wooden group when below is a
    /// bookshelf, and from 0 otherwise. It then adds 1 and 2 when the diagonal neighbours are not
    /// wall-like. For example, a DOOR with floor on the right diagonal and wall on the left gives 4
    /// + 1 = 5, so the name is wall_over_06.
    /// </summary>
    public static string stitchWallOverhangTile(int tile, int rightBelow, int below, int leftBelow) {
        int overhang = 0;
        string spriteName = "wall_over_";
        if (tile == Tiles.DOOR) {
            overhang = DOOR_SIDEWAYS_OVERHANG;
        }
        else if (tile == Tiles.OPEN_DOOR) {
            overhang = DOOR_SIDEWAYS_OVERHANG_OPEN;
        }
        else if (tile == Tiles.LOCKED_DOOR) {
            overhang = DOOR_SIDEWAYS_OVERHANG_LOCKED;
        }
        else if (below == BOOKSHELF) {
            overhang = WALL_OVERHANG_WOODEN;
        }
        else {
            spriteName = "wall_over_";
        }
        if (!getWallUnStitcheable(rightBelow)) overhang += 1;
        if (!getWallUnStitcheable(leftBelow)) overhang += 2;
        return spriteName + (1 + overhang).ToString("00");
    }

    /// <summary>
    /// Returns the overlay sprite name for a cell, decided mostly by the cell at pos - width, or
    /// null when nothing is drawn. The checks run in a fixed order and the first match wins:
    /// wall-like tiles first, then a wall-like cell above, then doors, tall decorations, barricades
    /// and high grass above.
    /// </summary>
    public static string getTileVisual(Level level, int pos, int tile) {
        int width = level.width();
        List<LevelCell> map = level.map;
        // A wall-like tile under a closed or locked door with visualType 0 or 1 gets the sideways
        // door overhang (wall_over_24 or wall_over_25), and under an open door it gets nothing.
        // Any other non-wall above falls through to the checks further down.
        if (getWallUnStitcheable(tile)) {
            if (pos - width >= 0 && !getWallUnStitcheable(map[pos - width].type)) {
                int secondType = map[pos - width].type;
                int secondVisual = map[pos - width].visualType;
                if (secondType == DOOR && secondVisual <= 1) {
                    return "wall_over_"+(1+DOOR_SIDEWAYS).ToString("00");
                }
                else if (secondType == LOCKED_DOOR && secondVisual <= 1) {
                    return "wall_over_"+(1+DOOR_SIDEWAYS_LOCKED).ToString("00");
                }
                else if (secondType == OPEN_DOOR) {
                    return null;
                }

            }
            else {
                
                // Here the cell above is wall-like or off the map, and each neighbour beyond the
                // edge becomes NULL_TILE, which counts as wall.
                return stitchInternalWallTile(
                    tile,
                    (pos+1) % width != 0 ? map[pos+1].type : Tiles.NULL_TILE,
                    (pos+1) % width != 0 && pos-width >= 0 ? map[pos+1-width].type : Tiles.NULL_TILE,
                    pos - width >= 0 ? map[pos-width].type : Tiles.NULL_TILE,
                    pos %width != 0 && pos-width >= 0 ? map[pos-1-width].type : Tiles.NULL_TILE,
                    pos %width != 0 ? map[pos-1].type : Tiles.NULL_TILE
                );
            }
        }
        // Only a tile that is not wall-like reaches this branch with a wall-like cell above,
        // because wall-like tiles under walls have already returned. The diagonal reads at pos ± 1
        // - width need only the column checks, since the condition excludes the first row.
        if (pos - width >= 0 && getWallUnStitcheable(map[pos - width].type)) {
            return stitchWallOverhangTile
            (
                tile,                
                //RIGHT,TOP,LEFT
                (pos+1) % width != 0 ?  map[pos+1-width].type : Tiles.NULL_TILE,    
                //RIGHT,TOP,LEFT
                map[pos-width].type,
                //RIGHT,TOP,LEFT
                pos %width != 0 ?  map[pos-1-width].type : Tiles.NULL_TILE
            );
        }
        else {
            // A closed or locked door above with visualType 0 or 1 gives wall_over_22;
            // level.insideMap(pos) guards these reads of pos - width.
            if (level.insideMap(pos)) {
                if (map[pos - width].type == DOOR && map[pos - width].visualType <= 1 || 
                    map[pos - width].type == LOCKED_DOOR && map[pos - width].visualType <= 1) {
                    return "wall_over_"+(1+DOOR_OVERHANG).ToString("00");
                }
            }
        }
        // An open door above with visualType 0 or 1 gives wall_over_23.
        if (level.insideMap(pos) && map[pos - width].type == OPEN_DOOR && map[pos - width].visualType <= 1) {
            return "wall_over_"+(1+DOOR_OVERHANG_OPEN).ToString("00");
        }

        else if (pos - width >= 0 && 
            map[pos - width].type >= Tiles.DECO_TALL_START && map[pos - width].type <= Tiles.DECO_TALL_END ) {
            // Tall decoration ids map to overlay numbers in order; for example, DECO_TALL_03 (130)
            // gives 1 + 130 - 128 = 3, so the name is deco_tall_over_03.
            return "deco_tall_over_"+(1+map[pos - width].type-Tiles.DECO_TALL_START).ToString("00");
        }
        else if (pos - width >= 0 && 
            map[pos - width].type == Tiles.BARRICADE) {
            // BARRICADE_OVERHANG is 27, so the name is wall_over_28.
            return "wall_over_"+(1+Tiles.BARRICADE_OVERHANG).ToString("00");
        }
        else if (pos - width >= 0 && map[pos - width].type == HIGH_GRASS) {
            // High grass above follows its own visualType: 1 gives wall_over_33, and any other
            // value gives wall_over_29.
            if (map[pos - width].visualType== 1) {
                return "wall_over_"+(1+HIGH_GRASS_OVERHANG_ALT).ToString("00");
            }
            else {
                return "wall_over_"+(1+HIGH_GRASS_OVERHANG).ToString("00");
            }
        }

        else return null;
    }
}
