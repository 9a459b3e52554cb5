/*
 * Paints a room whose floor sits one cell in from its walls, makes the entrance a regular door,
 * and puts a line of three big chests one cell in from the wall opposite the entrance. One
 * randomly chosen chest in that line is real and the others are fake.
 */
using UnityEngine;

namespace RogueLevel
{
	/// <summary>
	/// 中をChestで埋められた部屋。
	/// ランダムな1つだけ本物のChest、他は偽のChest
	/// </summary>
	public class FullOfChestsRoom : SpecialRoom
	{
		public FullOfChestsRoom() : base()
		{
		}

		public override int minWidth()
		{
			// Both axes are raised to at least 6, which leaves room for the three-cell chest line
			// inside the walls.
			return Mathf.Max(base.minWidth(), 6);
		}

		public override int minHeight()
		{
			return Mathf.Max(base.minHeight(), 6);
		}

		public override void paint(ILevelTheme level)
		{
			Painter.fill(level, this, CellType.wall);
			Painter.fill(level, this, 1, CellType.basic);

			Door entrance = this.entrance();    //部屋の入り口

			entrance.set(Door.DoorType.REGULAR);

			//Chestを並べる範囲（入り口の反対側）
			MyRect rect = null;
			// The entrance side is found by matching the door's x or y to a room edge. The line is
			// centred on the middle row or column. Example: with the entrance on the left, top=2
			// and bottom=10, mid=6, so the chests go at x=right-1, y=5..7.
			if(entrance.x == left)
			{
				var mid = ((top + bottom) / 2);
				rect = new MyRect(right - 1, mid - 1, right - 1, mid + 1);
			}
			else if(entrance.x == right)
			{
				var mid = ((top + bottom) / 2);
				rect = new MyRect(left + 1, mid - 1, left + 1, mid + 1);
			}
			else if(entrance.y == top)
			{
				var mid = ((left + right) / 2);
				rect = new MyRect(mid - 1, bottom - 1, mid + 1, bottom - 1);
			}
			else if(entrance.y == bottom)
			{
				var mid = ((left + right) / 2);
				rect = new MyRect(mid - 1, top + 1, mid + 1, top + 1);
			}

			//本物のChestの位置
			var realChestPos = new Vector2INT(RandomExt.IntRange(rect.left, rect.right), RandomExt.IntRange(rect.top, rect.bottom));

			//範囲にChestを置く
			for(int x = rect.left; x <= rect.right; x++)
			{
				for(int y = rect.top; y <= rect.bottom; y++)
				{
					var cell = level.point2Cell(new Vector2INT(x, y));

					//realChestPosなら本物のChestを入れる
					if(realChestPos.x == x && realChestPos.y == y)
					{
						// Every cell of the rect gets exactly one chest. Only the cell equal to
						// realChestPos gets a real one.
						World.instance.createChestECS(cell, ChestSize.Big);
					}
					else
					{
						World.instance.createFakeBigChestECS(cell);
					}
				}
			}
		}
	}
}
