/*
 * Paints a room of 5 to 8 cells per axis with one big chest against the wall opposite the
 * entrance, then fills the remaining interior points with mobs and leaves every space-th point
 * empty. createChest and createMob are virtual, so subclasses can change how the chest and each
 * mob are made. The chest point is taken out of the mob points only when createChest returns true.
 * With a 30% chance, one point holds the tier's guardian instead of a mob from the spawn list.
 */
using System;
using UnityEngine;

namespace RogueLevel
{
	/// <summary>
	/// 奥にChestが1つ置かれ、後はMobで埋められた部屋。
	/// 現れる敵のランダム率により、同じ敵が固まってることがある
	/// </summary>
	public class FullOfMobChestRoom : SpecialRoom
	{
		public FullOfMobChestRoom() : base()
		{
		}

		public override int minWidth()
		{
			return Mathf.Max(base.minWidth(), 5);
		}

		public override int maxWidth()
		{
			return Mathf.Min(base.maxWidth(), 8);
		}

		public override int minHeight()
		{
			return Mathf.Max(base.minHeight(), 5);
		}

		public override int maxHeight()
		{
			return Mathf.Min(base.maxHeight(), 8);
		}

		public override void paint(ILevelTheme level)
		{
			Painter.fill(level, this, CellType.wall);
			Painter.fill(level, this, 1, CellType.basic);

			Door entrance = this.entrance();    //部屋の入り口

			entrance.set(Door.DoorType.REGULAR);

			//Chestを配置するポイント
			Vector2INT chestPoint = null;
			if(entrance.x == left)
			{
				chestPoint = new Vector2INT(right - 1, (top + bottom) / 2);
			}
			else if(entrance.x == right)
			{
				chestPoint = new Vector2INT(left + 1, (top + bottom) / 2);
			}
			else if(entrance.y == top)
			{
				chestPoint = new Vector2INT((left + right) / 2, bottom - 1);
			}
			else if(entrance.y == bottom)
			{
				chestPoint = new Vector2INT((left + right) / 2, top + 1);
			}

			var tire = Design.CurrentTire();

			//Mobを置かない間隔（部屋の広さとtireで決まる）
			var area = (width() - 2) * (height() - 2);
			// Example: an 8x8 room at tier 2 gives area 6*6=36 and divisor 16, so space is
			// round(2.25)=2 and every even index stays empty. At tier 0 the divisor is 4, giving
			// space 9.
			var divisor = (tire + 2) * (tire + 2);
			var space = Mathf.RoundToInt((float)area / divisor);
			// Rounding can give 0 or 1 in a small room at a high tier: i % 0 would throw and i % 1
			// would leave every point empty, so at most every other point is left empty.
			if(space < 2) space = 2;

			var points = this.getPoints(1);

			//Chestを配置できた時は、pointsからはずす
			if(createChest(level, chestPoint))
			{
				// The search runs from the end and stops at the first match, so at most one entry
				// equal to chestPoint is removed.
				for(int i = points.Count - 1; i >= 0; i--)
				{
					if(points[i].equals(chestPoint))
					{
						points.RemoveAt(i);
						break;
					}
				}
			}

			//ガーディアンを追加するかどうか
			var hasGuardian = RandomExt.Float() < 0.3f;
			int guardianIndex = 0;//ガーディアンが追加される場合、どこに追加されるかのindex
			// guardianIndex is drawn over the list after the chest point has been removed. If it
			// lands on a multiple of space, the skip test in the loop runs first and no guardian
			// is created.
			if(hasGuardian) guardianIndex = RandomExt.Int(points.Count);

			//あとはmobのリストを作って
			MobSpawnList futureMobNames = null;
			if(tire == 0 || tire == 1)
			{
				//最初の方はゾンビのみ
				futureMobNames = new MobSpawnList(10, "Zombie:100");
			}
			else 
			{
				// From tier 2 on, the spawn list is requested for tier minus 2, and only tier 5
				// restricts it to the Evil camp.
				var camp = tire == 5 ? Camp.Evil : Camp.None;
				futureMobNames = Design.getMobSpawnList(tire - 2, camp, true, false);
			}

			
			// Index 0 is always left empty, because 0 % space is 0.
			for(int i = 0; i < points.Count; i++)
			{
				//間隔ごとに空ける
				if(i % space == 0) continue;
				else if(hasGuardian && i == guardianIndex)
				{
					//randomにガーディアン発生
					World.instance.createMob(Design.GuardianMobForEachTire[tire], level.point2Cell(points[guardianIndex]), false);
				}
				else
				{
					createMob(level, points[i], futureMobNames);
				}
			}
		}

		/// <summary>
		/// Chestを作る
		/// </summary>
		/// <param name="level"></param>
		/// <param name="pos"></param>
		/// <returns>正常に作れた場合はTrue</returns>
		protected virtual bool createChest(ILevelTheme level, Vector2INT pos)
		{
			//即作る
			World.instance.createChestECS(level.point2Cell(pos), ChestSize.Big);
			// This always reports success, so the base paint always removes the chest point. An
			// override that returns false leaves that point open to a mob.
			return true;
		}

		/// <summary>
		/// Mobを作る
		/// </summary>
		/// <param name="level"></param>
		/// <param name="pos"></param>
		/// <param name="mobNames"></param>
		protected virtual void createMob(ILevelTheme level, Vector2INT pos, MobSpawnList mobNames)
		{
			// spawnOne picks one name from the list for each point. A null result is tolerated and
			// leaves the point empty.
			var mob = World.instance.createMob(mobNames.spawnOne(), level.point2Cell(pos), false);
			if(mob != null) mob.rarity = Mob.Rarity.Special;
		}
	}
}
