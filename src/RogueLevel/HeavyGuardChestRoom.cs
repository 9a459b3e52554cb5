/*
 * Paints a room of at least 7 per axis with a big chest one cell in from the wall opposite the
 * entrance. A three-cell line of the tier's guardians stands two cells nearer the entrance, and
 * each guardian is told the chest's cell to guard.
 */
using UnityEngine;

namespace RogueLevel
{
	/// <summary>
	/// 奥にChestが1つあり、その手前をガーディアンが守っている部屋。
	/// </summary>
	public class HeavyGuardChestRoom : SpecialRoom
	{
		public HeavyGuardChestRoom() : base()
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

			//ガーディアンを並べる範囲
			MyRect rect = null;
			Vector2INT chestPos = null;//Chestの位置
			if(entrance.x == left)
			{
				chestPos = new Vector2INT(right - 1, (top + bottom) / 2);
				// The guard line runs across the chest's axis. Example: entrance on the left and
				// chest at (right-1, 5) puts guardians at x=right-3, y=4..6, with one open cell
				// between them and the chest.
				rect = new MyRect(right - 3, chestPos.y - 1, right - 3, chestPos.y + 1);
			}
			else if(entrance.x == right)
			{
				chestPos = new Vector2INT(left + 1, (top + bottom) / 2);
				rect = new MyRect(left + 3, chestPos.y - 1, left + 3, chestPos.y + 1);
			}
			else if(entrance.y == top)
			{
				chestPos = new Vector2INT((left + right) / 2, bottom - 1);
				rect = new MyRect(chestPos.x - 1, bottom - 3, chestPos.x + 1, bottom - 3);
			}
			else if(entrance.y == bottom)
			{
				chestPos = new Vector2INT((left + right) / 2, top + 1);
				rect = new MyRect(chestPos.x - 1, top + 3, chestPos.x + 1, top + 3);
			}

			int cell = level.point2Cell(chestPos);
			World.instance.createChestECS(cell, ChestSize.Big);    //chest作ってから周りのガーディアンに設置場所伝える！
			for(int x = rect.left; x <= rect.right; x++)
			{
				for(int y = rect.top; y <= rect.bottom; y++)
				{
					// Each guardian is the GuardianMobForEachTire entry for the current tier,
					// created before guard and rarity are set on it.
					var mob = World.instance.createMob(Design.GuardianMobForEachTire[Design.CurrentTire()], level.point2Cell(new Vector2INT(x, y)), false);
					mob.guard(cell);//chestの位置を教えて上げてください
					mob.rarity = Mob.Rarity.Special;
				}
			}
		}
	}
}
