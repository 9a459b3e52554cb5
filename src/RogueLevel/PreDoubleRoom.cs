/*
 * Defines a fixed 13x7 predefined room made of two 5x5 chambers separated by a wall column, with a
 * gap in the middle row. The layout is built once and cached for the base class. placeMobs adds up
 * to four Man mobs at the corners of the left chamber and matching Zombies in the right chamber,
 * and the count rises with tier.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RogueLevel
{
	/// <summary>
	/// 13x7固定サイズの２マスルーム
	/// 
	/// あまり強い敵が出過ぎないように
	/// </summary>
	public class PreDoubleRoom : PreDefinedRoom
	{
		private const int fixedWidth = 13;
		private const int fixedHeight = 7;

		/// <summary>
		/// Cached layout, created on the first getData call and reused afterwards.
		/// </summary>
		private List<char> data = null;

		public PreDoubleRoom() : base()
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

		protected override List<char> getData()
		{
			if(data == null)
			{
				char[] array =
				(
					@"
					#############
					#.....#.....#
					#.....#.....#
					#...........#
					#.....#.....#
					#.....#.....#
					#############
					"
				).ToCharArray();
				data = new List<char>(array);

				//下処理
				for(int i = data.Count - 1; i >= 0; i--)
				{
					// Stripping the verbatim literal's indentation and line breaks leaves 13*7=91
					// layout characters in row order.
					if(data[i] == '\n' || data[i] == '\t' || data[i] == ' ') data.RemoveAt(i);
				}
			}

			return data;
		}

		protected override void placeMobs(ILevelTheme level)
		{
			base.placeMobs(level);

			var tire = Design.CurrentTire();

			//ManとZombieを置く
			var weights = new float[] { 2, 6, 2 };
			// The weighted pick is added to the tier, and the clamp then keeps count within 1..4
			// so it never indexes past the four place arrays. Example: tier 3 plus 2 gives 5,
			// which is clamped to 4.
			var count = tire + RandomExt.chances(weights);
			if(count <= 0) count = 1;
			count = Mathf.Clamp(count, 1, 4);

			// Offsets 1 and 5 are the corners of the left chamber's floor. The zombie array
			// mirrors them at offsets 11 and 7, so each index pairs opposite corners.
			var manPlace = new Vector2INT[]
			{
				new Vector2INT(left+1,top+1),
				new Vector2INT(left+5,top+1),
				new Vector2INT(left+1,top+5),
				new Vector2INT(left+5,top+5),
			};

			var zombiePlace = new Vector2INT[]
			{
				new Vector2INT(left+11,top+1),
				new Vector2INT(left+7,top+1),
				new Vector2INT(left+11,top+5),
				new Vector2INT(left+7,top+5),
			};

			for(int i = 0; i < count; i++)
			{
				var manCell = level.point2Cell(manPlace[i]);
				var zombieCell = level.point2Cell(zombiePlace[i]);

				//置きたいところが置けないマスの場合があるので、チェック
				if(World.instance.getLevel().isCellValid(manCell))
				{
					World.instance.createMob("Man", manCell, false);
				}

				if(World.instance.getLevel().isCellValid(zombieCell))
				{
					World.instance.createMob("Zombie", zombieCell, false);
				}
			}
		}
	}
}
