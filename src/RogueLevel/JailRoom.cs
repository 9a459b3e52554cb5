/*
 * Paints a room of at least 7 per axis that is split through its middle by a line perpendicular to
 * the entrance side. A locked door is placed at the room's centre cell. A wall line is drawn first
 * and then a grass line along the same column or row, one cell shorter at each end.
 */
using UnityEngine;

namespace RogueLevel
{
	/// <summary>
	/// 牢獄みたいな部屋。中央で仕切られ、鍵のかかったドアがある。
	/// </summary>
	public class JailRoom : SpecialRoom
	{
		public JailRoom() : base()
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

		public override void paint(ILevelTheme level)
		{
			Painter.fill(level, this, CellType.wall);
			Painter.fill(level, this, 1, CellType.basic);

			Door entrance = this.entrance();    //部屋の入り口

			entrance.set(Door.DoorType.REGULAR);

			Vector2INT centerFirst = null;
			Vector2INT centerSecond = null;

			Vector2INT cellFirst = null;
			Vector2INT cellSecond = null;
			Vector2INT doorPos = null;

			// An entrance on the left or right gives a vertical divider at the middle column, and
			// one on the top or bottom gives a horizontal divider at the middle row. Either way
			// the entrance lies on one side of the divider.
			if(entrance.x == left || entrance.x == right)
			{
				// Example: left=0, right=8, top=0, bottom=8 gives column 4 with wall at y=1..7,
				// grass at y=2..6 and the door at (4,4).
				cellFirst = new Vector2INT((right + left) / 2, top + 1);
				cellSecond = new Vector2INT((right + left) / 2, bottom - 1);
				centerFirst = new Vector2INT((right + left) / 2, top + 2);
				centerSecond = new Vector2INT((right + left) / 2, bottom - 2);
				doorPos = new Vector2INT((right + left) / 2, (top + bottom) / 2);
			}
			else if(entrance.y == top || entrance.y == bottom)
			{
				cellFirst = new Vector2INT(left + 1, (top + bottom) / 2);
				cellSecond = new Vector2INT(right - 1, (top + bottom) / 2);
				centerFirst = new Vector2INT(left + 2, (top + bottom) / 2);
				centerSecond = new Vector2INT(right - 2, (top + bottom) / 2);
				doorPos = new Vector2INT((left + right) / 2, (top + bottom) / 2);
			}

			Painter.drawLine(level, cellFirst, cellSecond, CellType.wall);
			Painter.drawLine(level, centerFirst, centerSecond, CellType.grass);

			// The door is added to the level and painted with the locked-door tile after both
			// lines, so it overwrites the centre cell of the divider.
			var door = new Door(doorPos);
			door.set(Door.DoorType.LOCKED);    //中央のドアには鍵がかかってる
			level.addDoor(door);
			Painter.set(level, door, Tiles.LOCKED_DOOR);
		}
	}
}
