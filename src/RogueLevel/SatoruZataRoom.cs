/*
 * Paints a room with a single "Satoru Zata" mob on its centre cell, locks the entrance, and queues
 * a Key item on the level.
 */
using UnityEngine;

namespace RogueLevel
{
	public class SatoruZataRoom : SpecialRoom
	{
		public SatoruZataRoom() : base()
		{
		}

		public override void paint(ILevelTheme level)
		{
			Painter.fill(level, this, CellType.wall);
			Painter.fill(level, this, 1, CellType.basic);

			// Integer division rounds the centre down when the room size is even.
			var point = new Vector2INT((left + right) / 2, (top + bottom) / 2);
			var cell = level.point2Cell(point);

			World.instance.createMob("Satoru Zata", cell, false);

			var entrance = this.entrance();

			entrance.set(Door.DoorType.LOCKED);

			level.addSpecialItemToSpawn("Key");
		}
	}
}
