/*
 * Paints a room of 6 to 9 cells per axis with a theater_carpet floor and turns one carpet cell
 * into astralField or Theater_Tile2. Half the time it turns another carpet cell into ShadowField.
 * It then places a Witch trap big chest in the half of the room away from the entrance. The rect
 * computed next to the chest position is not read afterwards.
 */
using UnityEngine;
using Evlarix.Chip;

namespace RogueLevel
{
	public class SurgeryRoom : SpecialRoom
	{
		public SurgeryRoom() : base()
		{
		}

		public override int minWidth()
		{
			return Mathf.Max(base.minWidth(), 6);
		}

		public override int minHeight()
		{
			return Mathf.Max(base.minHeight(), 6);
		}

		public override int maxWidth()
		{
			return Mathf.Min(base.maxWidth(), 9);
		}

		public override int maxHeight()
		{
			return Mathf.Min(base.maxHeight(), 9);
		}

		public override void paint(ILevelTheme level)
		{
			Painter.fill(level, this, CellType.wall);
			Painter.fill(level, this, 1, CellType.theater_carpet);

			//ランダムにtheater_carpetを置く
			for(int i = 0; i < (width() * height() * 0.08f); i++)
			{
				// The loop runs about 8% of width*height times. Example: 9*9*0.08 = 6.48 gives 7
				// passes, i = 0..6.
				level.setCellType(level.point2Cell(random(1)), CellType.theater_carpet, true);
			}

			//特殊マスを1個
			var cell = random(1);
			var trial = 100; //位置は100回トライでみつからなければ、放置
			// The cell-type test runs first, so trial only drops on misses, and trial > 0
			// afterwards means a carpet cell was found. A hit on the very last retry leaves trial
			// at 0, and that cell is skipped.
			while(level.getCellType(level.point2Cell(cell)) != CellType.theater_carpet && trial-- > 0)
			{
				cell = random(1);
			}

			if(trial > 0)
			{
				//50%でどちらかのマス
				level.setCellType(level.point2Cell(cell), RandomExt.Float() < 0.5f ? CellType.astralField : CellType.Theater_Tile2, false);
			}


			//ShadowFieldを50%で配置
			if(RandomExt.Float() < 0.5f)
			{
				cell = random(1);
				trial = 100; //位置は100回トライでみつからなければ、放置
				while(level.getCellType(level.point2Cell(cell)) != CellType.theater_carpet && trial-- > 0)
				{
					cell = random(1);
				}

				if(trial > 0)
				{
					level.setCellType(level.point2Cell(cell), CellType.ShadowField, false);
				}
			}

			//入り口によって、宝箱の位置を決める
			var entrance = this.entrance();
			entrance.set(Door.DoorType.REGULAR);

			//入り口側の範囲
			MyRect rect = null;
			Vector2INT chestPos = null;
			if(entrance.x == left)
			{
				// The chest goes in the far half. Example: with left=0, right=8 and the entrance
				// on the left, x is drawn between 4 and 7 and y anywhere inside the walls.
				chestPos = new Vector2INT(RandomExt.IntRange((left + right) / 2, right - 1), RandomExt.IntRange(top + 1, bottom - 1));
				rect = new MyRect(left + 1, top + 1, ((left + right) / 2) - 1, bottom - 1);
			}
			else if(entrance.x == right)
			{
				chestPos = new Vector2INT(RandomExt.IntRange(left + 1, ((left + right) / 2) - 1), RandomExt.IntRange(top + 1, bottom - 1));
				rect = new MyRect((left + right) / 2, top + 1, right - 1, bottom - 1);
			}
			else if(entrance.y == top)
			{
				chestPos = new Vector2INT(RandomExt.IntRange(left + 1, right - 1), RandomExt.IntRange((top + bottom) / 2, bottom - 1));
				rect = new MyRect(left + 1, top + 1, right - 1, ((top + bottom) / 2) - 1);
			}
			else if(entrance.y == bottom)
			{
				chestPos = new Vector2INT(RandomExt.IntRange(left + 1, right - 1), RandomExt.IntRange(top + 1, ((top + bottom) / 2) - 1));
				rect = new MyRect(left + 1, (top + bottom) / 2, right - 1, bottom - 1);
			}

			//部屋に宝箱を設置
			var chestCell = level.point2Cell(chestPos);
			// The chest is created with the name "Witch" and the value 3.
			World.instance.createTrapBigChestECS(chestCell, "Witch", 3);//魔女入りの罠宝箱
		}
	}
}
