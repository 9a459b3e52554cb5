/*
 * Defines a fixed 13x11 predefined room with an H and G pattern in its layout and empty water and
 * grass point lists. After the base mobs are placed, it adds a Commando and a vertical line of
 * Police Officers.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RogueLevel
{
	/// <summary>
	/// 13x11固定サイズの部屋
	/// </summary>
	public class PreSOSRoom : PreDefinedRoom
	{
		private const int fixedWidth = 13;
		private const int fixedHeight = 11;

		private List<char> data = null;

		public PreSOSRoom() : base()
		{
		}

		public override int minWidth()
		{
			return fixedWidth;
		}

		public override int maxWidth()
		{
			return fixedWidth;
		}

		public override int minHeight()
		{
			return fixedHeight;
		}

		public override int maxHeight()
		{
			return fixedHeight;
		}

		/// <summary>
		/// An empty list means no point in this room is offered for water or grass.
		/// </summary>
		public override List<Vector2INT> waterPlaceablePoints()
		{
			//水は置かない
			return new List<Vector2INT>(0);
		}

		public override List<Vector2INT> grassPlaceablePoints()
		{
			//草は置かない
			return new List<Vector2INT>(0);
		}

		protected override List<char> getData()
		{
			if(data == null)
			{
				char[] array =
				(
					@"
					#############
					#...........#
					#.H...G...H.#
					#H.H.G.G.H.H#
					#H...G.G.H..#
					#.H..G.G..H.#
					#..H.G.G...H#
					#H.H.G.G.H.H#
					#.H...G...H.#
					#...........#
					#############
					"
				).ToCharArray();
				data = new List<char>(array);

				//下処理
				for(int i = data.Count - 1; i >= 0; i--)
				{
					// Removing whitespace leaves 13*11=143 layout characters in row order.
					if(data[i] == '\n' || data[i] == '\t' || data[i] == ' ') data.RemoveAt(i);
				}
			}

			return data;
		}

		protected override void placeMobs(ILevelTheme level)
		{
			base.placeMobs(level);

			//Commandoをおく
			var commandoPos = new Vector2INT(left + 4, top + 5);
			World.instance.createMob("Commando", level.point2Cell(commandoPos), false);

			//Police Officerを縦に並べる
			var count = 1 + Design.CurrentTire() + RandomExt.IntRange(0, 2);
			for(int i = 0; i < count; i++)
			{
				// The officer line is centred on the middle row. Example: count 4 with top=0 and
				// bottom=10 gives y = 5-2+i = 3..6 at x=left+8.
				var pos = new Vector2INT(left + 8, ((top + bottom) / 2) - (count / 2) + i);
				World.instance.createMob("Police Officer", level.point2Cell(pos), false);
			}
		}
	}
}
