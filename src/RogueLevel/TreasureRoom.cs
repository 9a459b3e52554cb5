/*
 * Paints a tiled room of at most 8 per axis and scatters Gold of random amounts on distinct
 * interior cells, keeping the centre free. In 20% of rooms, the tier's guardian stands at the
 * centre and more gold is placed. The entrance is then locked and a Key item queued.
 */
using System;
using UnityEngine;

namespace RogueLevel
{
	/// <summary>
	/// タイルが敷き詰められ、Goldが散らばった部屋。
	/// </summary>
	public class TreasureRoom : SpecialRoom
	{
		public TreasureRoom() : base()
		{
		}

		public override int maxWidth()
		{
			return Mathf.Min(base.maxWidth(), 8);
		}

		public override int maxHeight()
		{
			return Mathf.Min(base.maxHeight(), 8);
		}

		public override void paint(ILevelTheme level)
		{
			Painter.fill(level, this, CellType.wall);
			Painter.fill(level, this, 1, CellType.tile);

			Door entrance = this.entrance();
			var point = new Vector2INT((left + right) / 2, (top + bottom) / 2);
			var cell = level.point2Cell(point);//中央のcell

			// Example: left=0, right=7, top=0, bottom=7 gives 6*6-1=35, so gold is roughly 30–70%
			// of 35 normally, or 50–90% with a guardian.
			var total = ((right - left - 1) * (bottom - top - 1) - 1);//中央省く
			var goldCount = Mathf.RoundToInt(RandomExt.Float(total * 0.3f, total * 0.7f));


			//ガーディアンを追加するかどうか
			if(RandomExt.Float() < 0.2f)
			{
				goldCount = Mathf.RoundToInt(RandomExt.Float(total * 0.5f, total * 0.9f));
				var mob = World.instance.createMob(Design.GuardianMobForEachTire[Design.CurrentTire()], cell, false);
				mob.rarity = Mob.Rarity.Special;
			}

			var points = getPoints(1);

			for(int i = 0; i < goldCount; i++)
			{
				var index = RandomExt.Int(points.Count);
				// If the centre is picked, it is removed and another index is drawn. Because the
				// centre is gone by then, the second pick cannot be it.
				if(points[index].equals(point))//中央じゃないかをチェック
				{
					points.RemoveAt(index);
					index = RandomExt.Int(points.Count);
				}

				var g = level.createItemInCell("Gold", level.point2Cell(points[index]), CellType.basic) as Gold;
				g.setRandomAmountType();
				// Each used point is removed, so no two Gold items share a cell.
				points.RemoveAt(index);

				//リストをシャッフルしておく
				RandomExt.shuffle(points);
			}

			entrance.set(Door.DoorType.LOCKED);

			level.addSpecialItemToSpawn("Key");
		}
	}
}
