/*
 * Defines special rooms that paint themselves into a level theme. Each paint call walls the whole
 * rectangle, refills the interior with one cell type and makes the entrance a regular door, then
 * places content relative to that door or on a grid. The two tutorial rooms put a sign and an item
 * just inside the entrance and one mob by the opposite wall, mirrored across the room centre. The
 * wax figures room staggers figures over fire, the WC room lines its bottom inner row with mirrors
 * and toilet stalls, and the weak floor room lays board strips over a chasm from the entrance
 * wall. The size overrides only tighten the base room's limits.
 */
using UnityEngine;

namespace RogueLevel
{
    /// <summary>
    /// Tutorial room for the brain mechanic: the entrance side gets a sign and a Brain item, and
    /// the far side gets one Man mob of Special rarity.
    /// </summary>
    public class TutorialInfectionHumanRoom : SpecialRoom
    {
        public TutorialInfectionHumanRoom()
        {
        }

        public override void paint(ILevelTheme level)
        {
            // Walls go down first, then the interior inset by one cell is overwritten with EMPTY,
            // leaving a one-cell wall border around the room.
            Painter.fill(level, this, Level.CellType.WALL);
            Painter.fill(level, this, 1, Level.CellType.EMPTY);
            Door entranceDoor = entrance();
            entranceDoor.set(Door.DoorType.REGULAR);

            // рассчитываем где центр комнаты по вертикали и горизонтали
            int centerX = (this.left + this.right) / 2;
            int centerY = (this.top + this.bottom) / 2;
            // рассчитываем размеры и положение линии НПС, похожие на положение линии дверей
            MyRect line = null;
            // точки у входа в комнату, на которых будут отображаться сообщение-приглашение
            Vector2INT sign = null;
            Vector2INT brains = null;
            // The door's wall is found by comparing its coordinates with the room edges. The sign
            // goes one cell inside and the item two cells inside, on the door's row or column.
            // Example: left=0, right=10, top=0, bottom=8 and a door at (0,3) give the sign at
            // (1,3) and the Brain at (2,3).
            if (entranceDoor.x == left)
            {
                sign = new Vector2INT(this.left + 1, entranceDoor.y);
                brains = new Vector2INT(this.left + 2, entranceDoor.y);
                // одна линия из мобов симметрично двери по горизонтали 
                line = new MyRect(right - 1, 2 * centerY - entranceDoor.y,
                                   right - 1, 2 * centerY - entranceDoor.y);
            }
            else if (entranceDoor.x == this.right)
            {
                sign = new Vector2INT(this.right - 1, entranceDoor.y);
                brains = new Vector2INT(this.right - 2, entranceDoor.y);
                // одна линия из мобов симметрично двери по горизонтали 
                line = new MyRect(left + 1, 2 * centerY - entranceDoor.y,
                                   left + 1, 2 * centerY - entranceDoor.y);
            }
            else if (entranceDoor.y == this.top)
            {
                sign = new Vector2INT(entranceDoor.x, this.top + 1);
                brains = new Vector2INT(entranceDoor.x, this.top + 2);
                // одна линия из мобов симметрично двери по вертикали 
                line = new MyRect(2 * centerX - entranceDoor.x, bottom - 1,
                                   2 * centerX - entranceDoor.x, bottom - 1);
            }
            else if (entranceDoor.y == bottom)
            {
                sign = new Vector2INT(entranceDoor.x, bottom - 1);
                brains = new Vector2INT(entranceDoor.x, bottom - 2);
                // одна линия из мобов симметрично двери по вертикали 
                line = new MyRect(2 * centerX - entranceDoor.x, this.top + 1,
                                   2 * centerX - entranceDoor.x, this.top + 1);
            }

            // The item and sign cells are converted through the world's current level, while the
            // mob cell below is converted through the level passed in.
            World.instance.createItemInCell("Brain", World.instance.getLevel().point2Cell(brains), 1);

            // line is a one-cell rectangle (left equals right, top equals bottom), so these loops
            // create exactly one mob. With the example above, centerY=4 and y=2*4-3=5, so the Man
            // stands at (9,5), mirrored across the centre from the door.
            for (int x = line.left; x <= line.right; x++)
            {
                for (int y = line.top; y <= line.bottom; y++)
                {
                    Mob m = World.instance.createMob("Man", level.point2Cell(new Vector2INT(x, y)), false);
                    m.rarity = Mob.Rarity.Special;
                }
            }

            string signText = "Throwing a Brain to a human can infect & turn him.";
            World.instance.createSignECS(World.instance.getLevel().point2Cell(sign), signText);
        }
    }

    /// <summary>
    /// Same layout as the human tutorial room with the roles swapped: an Antiserum item by the
    /// entrance and one Zombie by the far wall, using identical placement arithmetic.
    /// </summary>
    public class TutorialInfectionZombieRoom : SpecialRoom
    {
        public TutorialInfectionZombieRoom()
        {
        }

        public override void paint(ILevelTheme level)
        {
            Painter.fill(level, this, Level.CellType.WALL);
            Painter.fill(level, this, 1, Level.CellType.EMPTY);
            Door entranceDoor = entrance();
            entranceDoor.set(Door.DoorType.REGULAR);

            // рассчитываем где центр комнаты по вертикали и горизонтали
            int centerX = (this.left + this.right) / 2;
            int centerY = (this.top + this.bottom) / 2;
            // рассчитываем размеры и положение линии НПС, похожие на положение линии дверей
            MyRect line = null;
            // точки у входа в комнату, на которых будут отображаться сообщение-приглашение
            Vector2INT sign = null;
            Vector2INT antiserum = null;
            if (entranceDoor.x == left)
            {
                sign = new Vector2INT(this.left + 1, entranceDoor.y);
                antiserum = new Vector2INT(this.left + 2, entranceDoor.y);
                // одна линия из мобов симметрично двери по горизонтали 
                line = new MyRect(right - 1, 2 * centerY - entranceDoor.y,
                                   right - 1, 2 * centerY - entranceDoor.y);
            }
            else if (entranceDoor.x == this.right)
            {
                sign = new Vector2INT(this.right - 1, entranceDoor.y);
                antiserum = new Vector2INT(this.right - 2, entranceDoor.y);
                // одна линия из мобов симметрично двери по горизонтали 
                line = new MyRect(left + 1, 2 * centerY - entranceDoor.y,
                                   left + 1, 2 * centerY - entranceDoor.y);
            }
            else if (entranceDoor.y == this.top)
            {
                sign = new Vector2INT(entranceDoor.x, this.top + 1);
                antiserum = new Vector2INT(entranceDoor.x, this.top + 2);
                // одна линия из мобов симметрично двери по вертикали 
                line = new MyRect(2 * centerX - entranceDoor.x, bottom - 1,
                                   2 * centerX - entranceDoor.x, bottom - 1);
            }
            else if (entranceDoor.y == bottom)
            {
                sign = new Vector2INT(entranceDoor.x, bottom - 1);
                antiserum = new Vector2INT(entranceDoor.x, bottom - 2);
                // одна линия из мобов симметрично двери по вертикали 
                line = new MyRect(2 * centerX - entranceDoor.x, this.top + 1,
                                   2 * centerX - entranceDoor.x, this.top + 1);
            }

            World.instance.createItemInCell("Antiserum", World.instance.getLevel().point2Cell(antiserum), 1);

            // As in the human room, line covers a single cell, so exactly one Zombie of Special
            // rarity is created.
            for (int x = line.left; x <= line.right; x++)
            {
                for (int y = line.top; y <= line.bottom; y++)
                {
                    Mob m = World.instance.createMob("Zombie", level.point2Cell(new Vector2INT(x, y)), false);
                    m.rarity = Mob.Rarity.Special;
                }
            }

            string signText = "Throwing an Antiserum to a zombie can cure & turn him back to human.";
            World.instance.createSignECS(World.instance.getLevel().point2Cell(sign), signText);
        }
    }

    /// <summary>
    /// Room with a fire floor inside its wall ring, holding wax figures on a staggered grid. It is
    /// at least 7 cells in each direction, or the base minimum if that is larger.
    /// </summary>
    public class WaxFiguresRoom : SpecialRoom
    {
        public WaxFiguresRoom()
        {
        }

        // -------------------------------------------------------------

        public override int minWidth()
        {
            return Mathf.Max(base.minWidth(), 7);
        }

        public override int minHeight()
        {
            return Mathf.Max(base.minHeight(), 7);
        }

        public override void paint(ILevelTheme level)
        {
            Painter.fill(level, this, Level.CellType.WALL);
            Painter.fill(level, this, 1, Level.CellType.FIRE);
            Door entranceDoor = entrance();
            entranceDoor.set(Door.DoorType.REGULAR);

            // Figures come from the spawn list three levels deeper than this one, capped at
            // TotalLevel - 1: depth 2 uses depth 5.
            int spawnDepth = level.depth() + 3;
            spawnDepth = Mathf.Clamp(spawnDepth, 0, Design.TotalLevel - 1); // addition levels

            // alternateColumn flips before each column, so the first column shifts right by one,
            // the next does not, and so on. Example: left=0, right=8 gives columns x=2 and x=5,
            // drawn at x=3 and x=5. Rows step by 2 from top+2 to bottom-2.
            int alternateColumn = 0;
            for (int x = this.left + 2; x <= this.right - 2; x += 3)
            {
                alternateColumn = ( alternateColumn > 0 ) ? 0 : 1;
                for (int y = this.top + 2; y <= this.bottom - 2; y += 2)
                {
                    Vector2INT wmp1 = new Vector2INT(x + alternateColumn, y);

                    // Each figure picks the ENEMIES or ZOMBIES spawn list for spawnDepth with
                    // equal odds, and one spawned entry becomes the figure. The final argument is
                    // true for about one figure in five.
                    MobSpawnList mobsSpawn = Design.getMobSpawnList(spawnDepth, RandomExt.Float() < 0.5f ? Camp.ENEMIES : Camp.ZOMBIES, true, false);
                    World.instance.createWaxFigureECS(mobsSpawn.spawnOne(), level.point2Cell(wmp1), (RandomExt.Float() < 0.2f));
                }
            }
        }
    }

    /// <summary>
    /// Washroom whose bottom inner row holds a run of mirrors followed by a run of toilet stalls.
    /// It is at least 8 wide and 6 high, and at most 10 wide and 9 high, unless the base limits are
    /// tighter.
    /// </summary>
    public class WCRoom : SpecialRoom
    {
        public WCRoom()
        {
        }
        
        // -------------------------------------------------------------

        public override int minWidth()
        {
            return Mathf.Max(base.minWidth(), 8);
        }

        public override int minHeight()
        {
            return Mathf.Max(base.minHeight(), 6);
        }

        public override int maxWidth()
        {
            return Mathf.Min(base.maxWidth(), 10);
        }

        public override int maxHeight()
        {
            return Mathf.Min(base.maxHeight(), 9);
        }

        public override void paint(ILevelTheme level)
        {
            Painter.fill(level, this, Level.CellType.WALL);
            Painter.fill(level, this, 1, Level.CellType.SMALL_FIRE);

            // Scatters extra SMALL_FIRE cells. The loop runs once for every whole or partial 8% of
            // width times height. For example, 10 by 8 gives 6.4, so there are seven calls, at i=0
            // through 6. Random points can repeat, so fewer distinct cells may change.
            for (int i = 0; i < width() * height() * 0.08f; i++) {
                level.setCellType(level.point2Cell(random(1)), Level.CellType.SMALL_FIRE, true);
			}

            Door entranceDoor = entrance();
            entranceDoor.set(Door.DoorType.REGULAR);

            // With the door on the left wall, both runs shift right by one, leaving x=left+1 of
            // that row unchanged. Example with left=0, right=9: mirrors at x=1..4 and toilets at
            // x=5..8. With a left door, mirrors are at x=2..5 and toilets at x=6..8, because p4
            // does not shift.
            int alternateColumn = ( entranceDoor.x == left ) ? 1 : 0;
            Vector2INT p1 = new Vector2INT(left + 1 + alternateColumn, this.bottom - 1);
            Vector2INT p2 = new Vector2INT((left + right)/2 + alternateColumn, this.bottom - 1);
            Vector2INT p3 = new Vector2INT((left + right)/2+1 + alternateColumn, this.bottom - 1);
            Vector2INT p4 = new Vector2INT(this.right - 1, this.bottom - 1);

            for (int x = p1.x; x <= p2.x; x++) {

                // When the door is in the bottom wall, a column whose bottom-wall cell is not WALL
                // (such as the doorway) is skipped, so nothing is placed directly in front of it.
                if (entranceDoor.y == bottom && level.getCellType( level.point2Cell(new Vector2INT(x, p1.y + 1)) ) != Level.CellType.WALL) {
                    continue;
                }

                level.setCellType( level.point2Cell(new Vector2INT(x, p1.y)), Level.CellType.MIRROR, false );
            }

            for (int x = p3.x; x <= p4.x; x++) {

                if (entranceDoor.y == bottom && level.getCellType( level.point2Cell(new Vector2INT(x, p1.y + 1)) ) != Level.CellType.WALL) {
                    continue;
                }

				Vector2INT seatPoint = new Vector2INT(x, p3.y);

                // Each stall first gets the TOILET cell type, a compartment entity and a Toilet
                // item. Then one roll picks an extra: below 0.30 an Arm item (30%), from 0.30 to
                // 0.45 a flesh food object (15%), otherwise nothing (55%).
                float seatChance = RandomExt.Float();
                int dirtySeatCell = level.point2Cell(seatPoint);
                level.setCellType(dirtySeatCell, Level.CellType.TOILET, false );
                World.instance.createToiletCompartmentECS(dirtySeatCell);
                World.instance.createItemInCell("Toilet", dirtySeatCell, 1);

                if (seatChance < 0.30f) {
                    World.instance.createItemInCell("Arm", dirtySeatCell, 1);
                }
                else if (seatChance < 0.45f) {
                    World.instance.createDamageableObjFoodECS(World.instance.fleshECSPrefab, dirtySeatCell);
                }
            }
        }
    }

    /// <summary>
    /// Room whose interior is chasm except for board strips running inward from the entrance wall.
    /// </summary>
    public class WeakFloorRoom : SpecialRoom
    {
        public WeakFloorRoom()
        {
        }

        /// <summary>
        /// Every row (for a left or right door) or every column (for a top or bottom door) gets its
        /// own BOARD strip starting at the door's wall. Each strip's length is drawn from
        /// RandomExt.IntRange(1, width() - 3) or the height equivalent, so the far edge of the
        /// boards is ragged and the cells beyond it stay CHASM.
        /// </summary>
        public override void paint(ILevelTheme level)
        {
            Painter.fill(level, this, Level.CellType.WALL);
            Painter.fill(level, this, 1, Level.CellType.CHASM);
            Door entranceDoor = entrance();
            entranceDoor.set(Door.DoorType.REGULAR);

            // расчищаем пол на некотором расстоянии от входа в комнату, 
            // чтобы было видно какие то куски у стен
            if (entranceDoor.x == left)
                 for (int y = top + 1; y < bottom; y++)
                     Painter.drawInside(level, this, new Vector2INT(left, y), RandomExt.IntRange(1, width() - 3), Level.CellType.BOARD);
            else if (entranceDoor.x == right)
                 for (int y = top + 1; y < bottom; y++)
                     Painter.drawInside(level, this, new Vector2INT(right, y), RandomExt.IntRange(1, width() - 3), Level.CellType.BOARD);
            else if (entranceDoor.y == top)
                 for (int x = left + 1; x < right; x++)
                     Painter.drawInside(level, this, new Vector2INT(x, top), RandomExt.IntRange(1, height() - 3), Level.CellType.BOARD);
            else if (entranceDoor.y == bottom)
                 for (int x = left + 1; x < right; x++)
                     Painter.drawInside(level, this, new Vector2INT(x, bottom), RandomExt.IntRange(1, height() - 3), Level.CellType.BOARD);
        }
    }
}
