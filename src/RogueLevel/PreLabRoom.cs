/*
 * Defines a fixed 8x7 predefined room: a walled 6x5 floor with a 'D' in two opposite inner
 * corners, built once and cached for the base class.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RogueLevel
{
	/// <summary>
	/// 8x7固定サイズの研究室
	/// </summary>
	public class PreLabRoom : PreDefinedRoom
	{
		private const int fixedWidth = 8;
		private const int fixedHeight = 7;

		private List<char> data = null;

		public PreLabRoom() : base()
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
					########
					#D.....#
					#......#
					#......#
					#......#
					#.....D#
					########
					"
				).ToCharArray();
				data = new List<char>(array);

				//下処理
				for(int i = data.Count - 1; i >= 0; i--)
				{
					// Removing whitespace leaves 8*7=56 characters, one per cell, row by row.
					if(data[i] == '\n' || data[i] == '\t' || data[i] == ' ') data.RemoveAt(i);
				}
			}

			return data;
		}
	}
}
