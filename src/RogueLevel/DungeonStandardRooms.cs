/*
 * Defines the standard room types a level generator picks from, along with the entrance, exit and
 * boss exit rooms. StandardRoom draws a weighted size category when it is constructed, and its
 * min/max size overrides read that category, while subclasses tighten the limits or supply their
 * own weights. createRoom builds a room type chosen by index from a static list, using the
 * generator's chances. Most paint methods wall the rectangle, clear the interior, make the doors
 * regular and then add features. The fillAs helpers add cell types and mobs to a room whose
 * rectangle is already set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RogueLevel
{
    // ----------------------------------------------------------

    public class BossExitRoom : ExitRoom
    {
        public BossExitRoom()
        {
        }

        /// <summary>
        /// The minimum is 11, or the inherited minimum if that is larger; the maximum is a fixed 15
        /// on each side and ignores the base value.
        /// </summary>
        public override int minWidth()
        {
            return Mathf.Max(base.minWidth(), 11);
        }

        public override int maxWidth()
        {
            return 15;
        }

        public override int minHeight()
        {
            return Mathf.Max(base.minHeight(), 11);
        }

        public override int maxHeight()
        {
            return 15;
        }

        public override void paint(ILevelTheme level)
        {
            base.paint(level);
            // ставим босса в соседнюю с выходом ячейку
            int bossCell = level.getExit() + Level.NEIGHBOURS8[RandomExt.Int(8)];

            // The boss name is a random entry from the list for the current tier, and the created
            // mob is marked Special.
            int levelTire = Design.CurrentTire();
            int nameIndex = RandomExt.Int(Design.BossNamePerTire[levelTire].Length);
            string bossName = Design.BossNamePerTire[levelTire][nameIndex];
            Mob boss = World.instance.createMob(bossName, bossCell, false);
            boss.rarity = Mob.Rarity.Special;
        }
    }

    // ----------------------------------------------------------

    public class EmptyRoom : StandardRoom
    {
        public EmptyRoom()
        {
        }

        /// <summary>
        /// Plain room: a one-cell wall border, an empty interior, and every connected door made
        /// regular.
        /// </summary>
        public override void paint(ILevelTheme level)
        {
            Painter.fill(level, this, Level.CellType.WALL);
            Painter.fill(level, this, 1, Level.CellType.EMPTY);
            foreach (Door door in connected.Values)
            {
                door.set(Door.DoorType.REGULAR);
            }
        }
    }

    // ----------------------------------------------------------

    public class EntranceRoom : StandardRoom
    {
        public EntranceRoom() : base()
        {
        }

        public override int minWidth()
        {
            return Mathf.Max(base.minWidth(), 5);
        }

        public override int minHeight()
        {
            return Mathf.Max(base.minHeight(), 5);
        }

        /// <summary>
        /// After the standard fill, a random point taken with margin 2 becomes the level entrance.
        /// setEntrance must run before Painter.set, because the cell painted ENTRANCE is read back
        /// through getEntrance.
        /// </summary>
        public override void paint(ILevelTheme level)
        {
            Painter.fill(level, this, Level.CellType.WALL);
            Painter.fill(level, this, 1, Level.CellType.EMPTY);
            foreach (Door door in connected.Values)
            {
                door.set(Door.DoorType.REGULAR);
            }
            level.setEntrance(level.point2Cell(random(2)));
            Painter.set(level, level.getEntrance(), Level.CellType.ENTRANCE);
        }
    }

    // ----------------------------------------------------------

    public class ExitRoom : StandardRoom
    {
        public ExitRoom() : base()
        {
        }

        /// <summary>
        /// On boss levels the minimum rises to 9, otherwise it is 5; in both cases the base minimum
        /// wins if it is larger. minHeight follows the same rule.
        /// </summary>
        public override int minWidth()
        {
            if (Design.isBossLevel())
            {
                return Mathf.Max(base.minWidth(), 9);
            }
            else
            {
                return Mathf.Max(base.minWidth(), 5);
            }
        }

        public override int minHeight()
        {
            if (Design.isBossLevel())
            {
                return Mathf.Max(base.minHeight(), 9);
            }
            else
            {
                return Mathf.Max(base.minHeight(), 5);
            }
        }

        public override void paint(ILevelTheme level)
        {
            Painter.fill(level, this, Level.CellType.WALL);
            Painter.fill(level, this, 1, Level.CellType.EMPTY);
            foreach (Door door in connected.Values)
            {
                door.set(Door.DoorType.REGULAR);
            }
            // On boss levels the exit is placed at center(), and BossExitRoom reads it afterwards
            // to place its boss. Otherwise the exit is a random point taken with margin 2. Either
            // way, the exit cell is then painted EXIT_OPEN.
            if (Design.isBossLevel())
            {
                level.setExit(level.point2Cell(center()));
            }
            else
            {
                level.setExit(level.point2Cell(random(2)));
            }
            Painter.set(level, level.getExit(), Level.CellType.EXIT_OPEN);
        }
    }

    // ----------------------------------------------------------

    public class FireTrapsRoom : StandardRoom
    {
        public FireTrapsRoom()
        {
        }

        public override void paint(ILevelTheme level)
        {
            Painter.fill(level, this, Level.CellType.WALL);
            Painter.fill(level, this, 1, Level.CellType.EMPTY);
            foreach (Door door in connected.Values)
            {
                door.set(Door.DoorType.REGULAR);
            }

            int mines = Mathf.RoundToInt(Mathf.Sqrt(square()));
            if (sizeCat.roomValue == RoomSizeCategory.NORMAL.roomValue)
            {
                mines -= 3;
            }
            else if (sizeCat.roomValue == RoomSizeCategory.LARGE.roomValue)
            {
                mines += 3;
            }
            else if (sizeCat.roomValue == RoomSizeCategory.GIANT.roomValue)
            {
                mines += 3 * 3;
            }
        }
    }

    // ----------------------------------------------------------

    public class PillarsRoom : StandardRoom
    {
        public PillarsRoom()
        {
        }

        public override int minWidth()
        {
            return Mathf.Max(base.minWidth(), 7);
        }

        public override int minHeight()
        {
            return Mathf.Max(base.minHeight(), 7);
        }

        /// <summary>
        /// Relative weights in RoomSizeCategory.categories order, 9:3:1, so the first category is
        /// picked about 9 times in 13. RingRoom uses the same weights.
        /// </summary>
        public override float[] sizeCatProbs()
        {
            return new float[] { 9, 3, 1 };
        }

        public override void paint(ILevelTheme level)
        {
            Painter.fill(level, this, Level.CellType.WALL);
            Painter.fill(level, this, 1, Level.CellType.EMPTY);
            foreach (Door door in connected.Values)
            {
                door.set(Door.DoorType.REGULAR);
            }

            // spaceRad is the shorter side. A shorter side of exactly 7 always takes the
            // two-pillar branch, and larger rooms flip a coin.
            int spaceRad = Mathf.Min(width(), height());
            if (spaceRad == 7 || RandomExt.Int(2) == 0)
            {
                // Two square pillars of side s, set w cells in from the wall. Example: spaceRad=7
                // gives w=1 and s=(7-3)/2-1=1.
                int w = spaceRad >= 11 ? 2 : 1;
                int s = (spaceRad - 3) / 2 - w;

                int pillarX, pillarY;
                // The first pillar slides to a random spot along the top inner edge or along the
                // left inner edge.
                if (RandomExt.Int(2) == 0)
                {
                    pillarX = RandomExt.IntRange(left + 1 + w, right - s - w);
                    pillarY = top + 1 + w;
                }
                else
                {
                    pillarX = left + 1 + w;
                    pillarY = RandomExt.IntRange(top + 1 + w, bottom - s - w);
                }
                Painter.fill(level, pillarX, pillarY, s, s, Level.CellType.WALL);

                // second pillar mirrors the first one through the room center
                pillarX = right - (pillarX - left + s - 1);
                // A pillar spanning x..x+s-1 maps onto right-(x-left)-(s-1)..right-(x-left). For
                // example, left=0, right=6, s=1 and x=2 give 6-(2-0+1-1)=4, which is symmetric
                // with x=2 about 3. The y coordinate is mirrored the same way.
                pillarY = bottom - (pillarY - top + s - 1);
                Painter.fill(level, pillarX, pillarY, s, s, Level.CellType.WALL);
            }
            else
            {
                // Four pillars in a rotational pattern, one by each inner side. Each pillar is
                // shifted by the same fraction of its free span: the top one from the left, the
                // right one from the top, the bottom one from the right and the left one from the
                // bottom. Example: spaceRad=9 gives w=1 and s=(9-6)/2=1.
                int w = spaceRad >= 12 ? 2 : 1;
                int s = (spaceRad - 6) / (w + 1);

                float maxDX = width() - 2 * w - s - 2;
                float maxDY = height() - 2 * w - s - 2;
                float maxD = Mathf.Min(maxDX, maxDY);
                // offset is a multiple of 1/maxD between 0 and 1, shared by all four shifts. For
                // example, maxD=4 and a roll of 0.6 give round(2.4)/4=0.5.
                float offset = Mathf.Round(RandomExt.Float() * maxD) / maxD;

                Painter.fill(level, (left + 1) + w + Mathf.RoundToInt(offset * maxDX), (top + 1) + w, s, s, Level.CellType.WALL);
                Painter.fill(level, right - s - w, (top + 1) + w + Mathf.RoundToInt(offset * maxDY), s, s, Level.CellType.WALL);
                Painter.fill(level, right - s - w - Mathf.RoundToInt(offset * maxDX), bottom - s - w, s, s, Level.CellType.WALL);
                Painter.fill(level, (left + 1) + w, bottom - s - w - Mathf.RoundToInt(offset * maxDY), s, s, Level.CellType.WALL);
            }
        }
    }

    // ----------------------------------------------------------

    public class RingRoom : StandardRoom
    {
        public RingRoom()
        {
        }

        public override int minWidth()
        {
            return Mathf.Max(base.minWidth(), 7);
        }

        public override int minHeight()
        {
            return Mathf.Max(base.minHeight(), 7);
        }

        public override float[] sizeCatProbs()
        {
            return new float[] { 9, 3, 1 };
        }

        public override void paint(ILevelTheme level)
        {
            Painter.fill(level, this, Level.CellType.WALL);
            Painter.fill(level, this, 1, Level.CellType.EMPTY);

            int spaceRad = Mathf.Min(width(), height());
            // w is the width of the empty ring left between the outer and inner walls. spaceRad 7
            // gives floor(0.25*8)=2, so the inner wall fill starts 3 cells in; in a 7x7 room that
            // is the single centre cell.
            int w = (int)Mathf.Floor(0.25f * (spaceRad + 1));
            Painter.fill(level, this, w + 1, Level.CellType.WALL);

            foreach (Door door in connected.Values)
            {
                door.set(Door.DoorType.REGULAR);
            }
        }
    }

    // ----------------------------------------------------------

    public abstract class StandardRoom : Room
    {
        /// <summary>
        /// Size category drawn at construction. Every min/max size override in this class reads it,
        /// so it must be set before the room is sized.
        /// </summary>
        public RoomSizeCategory sizeCat;
        /// <summary>
        /// Types that createRoom can build. Their index order (EmptyRoom, RingRoom, PillarsRoom)
        /// must line up with the array returned by generator.standardRoomChances().
        /// </summary>
        private static List<Type> rooms = new List<Type>();

        /// <summary>
        /// The constructor draws a size category immediately by calling the virtual sizeCatProbs,
        /// so a subclass override runs before that subclass's constructor body.
        /// </summary>
        public StandardRoom()
        {
            setSizeCat();
        }

        public StandardRoom(MyRect other)
            : base(other)
        {
            setSizeCat();
        }

        static StandardRoom()
        {
            rooms.Add(typeof(EmptyRoom));
            rooms.Add(typeof(RingRoom));
            rooms.Add(typeof(PillarsRoom));
        }

        /// <summary>
        /// Default weights allow only the first category.
        /// </summary>
        public virtual float[] sizeCatProbs()
        {
            return new float[] { 1, 0, 0 };
        }

        public bool setSizeCat()
        {
            return setSizeCat(0, RoomSizeCategory.categories.Count - 1);
        }

        /// <summary>
        /// maxRoomValue is an exclusive bound: 2 allows ordinals 0 and 1.
        /// </summary>
        public bool setSizeCat(int maxRoomValue)
        {
            return setSizeCat(0, maxRoomValue - 1);
        }

        /// <summary>
        /// Zeroes the weights outside minOrdinal..maxOrdinal and draws one category. It returns
        /// false, leaving sizeCat unchanged, when the weight count differs from the category count
        /// or when RandomExt.chances returns -1. The zeroing writes into the array returned by
        /// sizeCatProbs; the overrides shown build a new array on each call, so their weights stay
        /// intact for later calls.
        /// </summary>
        public bool setSizeCat(int minOrdinal, int maxOrdinal)
        {
            float[] raw = this.sizeCatProbs();
            List<RoomSizeCategory> cats = RoomSizeCategory.categories;
            if (raw.Length != cats.Count)
            {
                return false;
            }

            for (int i = 0; i < minOrdinal; i++)
            {
                raw[i] = 0;
            }
            for (int i = maxOrdinal + 1; i < cats.Count; i++)
            {
                raw[i] = 0;
            }

            int pick = RandomExt.chances(raw);
            if (pick != -1)
            {
                sizeCat = cats[pick];
                return true;
            }
            else
            {
                return false;
            }
        }

        public override int minWidth()
        {
            return sizeCat.minDim;
        }

        public override int maxWidth()
        {
            return sizeCat.maxDim;
        }

        public override int minHeight()
        {
            return sizeCat.minDim;
        }

        public override int maxHeight()
        {
            return sizeCat.maxDim;
        }

        /// <summary>
        /// At least one door in total, with none required on any single side; at most 16 in total
        /// and 4 per side.
        /// </summary>
        public override int minConnections(int direction)
        {
            return (direction == Direction.ALL) ? 1 : 0;
        }

        public override int maxConnections(int direction)
        {
            return (direction == Direction.ALL) ? 16 : 4;
        }

        /// <summary>
        /// Picks a type by weighted index and builds it with its parameterless constructor. Any
        /// exception, including one from an index of -1, is logged and null is returned, so callers
        /// must handle null.
        /// </summary>
        public static StandardRoom createRoom(IGenerator generator)
        {
            try
            {
                Type c = rooms[RandomExt.chances(generator.standardRoomChances())];
                return Activator.CreateInstance(c) as StandardRoom;
            }
            catch (Exception e)
            {
                Debug.Log(e);
                return null;
            }
        }

        /// <summary>
        /// sizeCat is written after the base data and read back in the same order. load replaces
        /// the category drawn by the constructor with a fresh one filled from the reader.
        /// </summary>
        public override void save(ES2Writer writer)
        {
            base.save(writer);
            sizeCat.save(writer);
        }

        public override void load(ES2Reader reader)
        {
            base.load(reader);
            sizeCat = new RoomSizeCategory();
            sizeCat.load(reader);
        }

        /// <summary>
        /// Tries up to 100 random points with the given margin and stops at the first passable cell
        /// with no BaseObject in it. If no point qualifies, the last point tried is returned as is.
        /// </summary>
        private int findCellForMob(int margin)
        {
            int count = 100;
            int cell = -1;
            while (count-- > 0)
            {
                cell = World.instance.getLevel().point2Cell(random(margin));
                if (World.instance.getLevel().map[cell].passable &&
                    World.instance.findInCell<BaseObject>(cell) == null)
                {
                    break;
                }
            }
            return cell;
        }
    
        /// <summary>
        /// Every EMPTY cell among getPoints(0) becomes ACID, while other cell types are kept. Then
        /// 1 + depth/3 Spitfires are placed; for example, depth 7 gives 3. Returns true in every
        /// case.
        /// </summary>
        public bool fillAsGardenRoom(ILevelTheme level)
        {
            List<Vector2INT> points = getPoints(0);
            foreach (Vector2INT p in points)
            {
                int cell = World.instance.getLevel().point2Cell(p);
                if (World.instance.getLevel().map[cell].type == Level.CellType.EMPTY)
                {
                    level.setCellType(cell, Level.CellType.ACID, false);
                }
            }
            int amount = 1 + level.depth() / 3;
            for (int i = 0; i < amount; i++)
            {
                int cell = findCellForMob(1);
                if (cell >= 0)
                {
                    World.instance.createMob("Spitfires", cell, false);
                }
            }
            return true;
        }
        public bool fillAsSpitfiresRoom(ILevelTheme level)
        {
            // hor and ver require doors on exactly one opposite pair of sides and none on the
            // other pair. Otherwise nothing is painted or placed, though the method still returns
            // true.
            bool hor = curConnections(Direction.LEFT) > 0 && curConnections(Direction.RIGHT) > 0 && curConnections(Direction.TOP) == 0 && curConnections(Direction.BOTTOM) == 0;
            bool ver = curConnections(Direction.TOP) > 0 && curConnections(Direction.BOTTOM) > 0 && curConnections(Direction.LEFT) == 0 && curConnections(Direction.RIGHT) == 0;
            if (hor || ver)
            {
                // Each column (or row) between the walls gets FLOWERS on both inner edges, and the
                // first depth of them also get a Spitfires pair. For example, depth 3 gives 6
                // Spitfires.
                int amount = level.depth();
                if (hor)
                {
                    int x = left + 1;
                    for (int n = 0; x < right; x++, n++)
                    {
                        int p1 = World.instance.getLevel().point2Cell(new Vector2INT(x, top + 1));
                        int p2 = World.instance.getLevel().point2Cell(new Vector2INT(x, bottom - 1));
                        level.setCellType(p1, Level.CellType.FLOWERS, false);
                        level.setCellType(p2, Level.CellType.FLOWERS, false);
                        if (n < amount)
                        {
                            World.instance.createMob("Spitfires", p1, false);
                            World.instance.createMob("Spitfires", p2, false);
                        }
                    }
                }
                else if (ver)
                {
                    int y = top + 1;
                    for (int n = 0; y < bottom; y++, n++)
                    {
                        int p1 = World.instance.getLevel().point2Cell(new Vector2INT(left + 1, y));
                        int p2 = World.instance.getLevel().point2Cell(new Vector2INT(right - 1, y));
                        level.setCellType(p1, Level.CellType.FLOWERS, false);
                        level.setCellType(p2, Level.CellType.FLOWERS, false);
                        if (n < amount)
                        {
                            World.instance.createMob("Spitfires", p1, false);
                            World.instance.createMob("Spitfires", p2, false);
                        }
                    }
                }
            }
            return true;
        }
        public bool fillAsZombeetlesRoom(ILevelTheme level)
        {
            // Places 3 + depth/2 Zombeetles; for example, depth 5 gives 5. A placement is skipped
            // if findCellForMob returns a negative cell.
            int amount = 3 + level.depth() / 2;
            for (int i = 0; i < amount; i++)
            {
                int cell = findCellForMob(1);
                if (cell >= 0)
                {
                    World.instance.createMob("Zombeetle", cell, false);
                }
            }
            return true;
        }
        /// <summary>
        /// Places one Queen and returns false only when findCellForMob yields a negative cell.
        /// </summary>
        public bool fillAsQueenRoom(ILevelTheme level)
        {
            int cell = findCellForMob(1);
            if (cell >= 0)
            {
                World.instance.createMob("Queen", cell, false);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Applies only when the room has exactly two doors, one on each side of an opposite pair.
        /// Bashers then line one inner edge and Butchers the opposite edge, one mob per cell.
        /// Otherwise nothing is placed and the method returns false.
        /// </summary>
        public bool fillAsSentry_A_Room(ILevelTheme level)
        {
            bool hor = curConnections(Direction.LEFT) == 1 && curConnections(Direction.RIGHT) == 1;
            bool ver = curConnections(Direction.TOP)  == 1 && curConnections(Direction.BOTTOM) == 1;
            if (curConnections(Direction.ALL) == 2 && ( hor || ver ) )
            {
                if (hor)
                {
                    for (int x = left + 1; x < right; x++)
                    {
                        World.instance.createMob("Basher", World.instance.getLevel().point2Cell(new Vector2INT(x, top + 1)), false);
                        World.instance.createMob("Butcher", World.instance.getLevel().point2Cell(new Vector2INT(x, bottom - 1)), false);
                    }
                }
                else if (ver)
                {
                    for (int y = top + 1; y < bottom; y++)
                    {
                        World.instance.createMob("Basher", World.instance.getLevel().point2Cell(new Vector2INT(left + 1, y)), false);
                        World.instance.createMob("Butcher", World.instance.getLevel().point2Cell(new Vector2INT(right - 1, y)), false);
                    }
                }
                return true;
            }
            return false;
        }

    }
}
