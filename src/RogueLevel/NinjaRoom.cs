/*
 * Paints a tiled room and puts one "Assassin" mob on its centre cell. The entrance door type is
 * left as it is.
 */
using UnityEngine;

namespace RogueLevel
{
	/// <summary>
	/// アサシンが住んでいる部屋
	/// </summary>
	public class NinjaRoom : SpecialRoom
	{
		public NinjaRoom() : base()
		{
		}

		public override void paint(ILevelTheme level)
		{
			Painter.fill(level, this, CellType.wall);
			Painter.fill(level, this, 1, CellType.tile);

			var point = new Vector2INT((left + right) / 2, (top + bottom) / 2);
			var cell = level.point2Cell(point);

			World.instance.createMob("Assassin", cell, false);
		}
	}
}
