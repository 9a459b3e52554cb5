/*
 * Paints a room with a Regular-rarity "Rocker" on a random interior cell and drops a random
 * number, from IntRange(5, 8), of tier-based powerup potions on free basic cells. It then locks
 * the entrance and queues a Key item.
 */
using UnityEngine;

namespace RogueLevel
{
	public class RockAndRollRoom : SpecialRoom
	{
		public RockAndRollRoom() : base()
		{
		}

		public override void paint(ILevelTheme level)
		{
			Painter.fill(level, this, CellType.wall);
			Painter.fill(level, this, 1, CellType.basic);

			var entrance = this.entrance();

			var cell = level.point2Cell(random(1));
			var enemy = World.instance.createMob("Rocker", cell, false);
			enemy.rarity = Mob.Rarity.Regular;

			var count = RandomExt.IntRange(5, 8);
			for(int i = 0; i < count; i++)
			{
				var p = 0;
				// This retries with no attempt limit until it finds a basic cell without an item.
				// random() is called with no margin here, and the cell-type check rejects any
				// non-basic pick.
				do
				{
					p = level.point2Cell(random());
				}
				while(level.getCellType(p) != CellType.basic || level.hasItem(p));

				level.createItemInCell(LevelItemGenerator.dropPowerupPotion(Design.CurrentTire()), p, CellType.basic);
			}

			entrance.set(Door.DoorType.LOCKED);

			level.addSpecialItemToSpawn("Key");
		}
	}
}
