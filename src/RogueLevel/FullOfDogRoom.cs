/*
 * Paints a tiled room behind a locked entrance, queues a Key item on the level, and puts a
 * special-rarity dog mob at each point returned by getPoints(1). The room is at least 5 per axis,
 * and its maximum grows with the current tier.
 */
using UnityEngine;

namespace RogueLevel
{
	/// <summary>
	/// 中をDogで埋められた部屋。
	/// </summary>
	public class FullOfDogRoom : SpecialRoom
	{
		public FullOfDogRoom() : base()
		{
		}

		public override int minWidth()
		{
			return Mathf.Max(base.minWidth(), 5);
		}

		public override int maxWidth()
		{
			var tire = Design.CurrentTire();

			// Example: at tier 2 the width is capped at 7, unless the base maximum is already
			// smaller.
			return Mathf.Min(base.maxWidth(), 5 + tire);
		}

		public override int minHeight()
		{
			return Mathf.Max(base.minHeight(), 5);
		}

		public override int maxHeight()
		{
			var tire = Design.CurrentTire();

			return Mathf.Min(base.maxHeight(), 5 + tire);
		}

		public override void paint(ILevelTheme level)
		{
			Painter.fill(level, this, CellType.wall);
			Painter.fill(level, this, 1, CellType.tile);

			Door entrance = this.entrance();    //部屋の入り口

			entrance.set(Door.DoorType.LOCKED);    //鍵がかかってる

			level.addSpecialItemToSpawn("Key");    //Keyを追加

			var space = 1;  //犬と犬の間隔
			var points = this.getPoints(space);
			for(int i = 0; i < points.Count; i++)
			{
				createDog(level, points[i]);
			}
		}

		/// <summary>
		/// 犬を作る
		/// </summary>
		protected void createDog(ILevelTheme level, Vector2INT pos)
		{
			var tire = Design.CurrentTire();
			// Tier 5 and above gets "Dog" and lower tiers get "Cerberus", so the mob name depends
			// only on the tier.
			var mobName = tire >= 5 ? "Dog" : "Cerberus";

			var mob = World.instance.createMob(mobName, level.point2Cell(pos), false);
			mob.rarity = Mob.Rarity.Special;
		}
	}
}
