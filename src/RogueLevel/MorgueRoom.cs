/*
 * Paints a room capped at 8 per axis. The entrance is locked with a queued Key 60% of the time.
 * The room gets 2 to 5 corpses of random size and 0 to 3 fake corpses, placed on interior cells
 * that hold no BaseObject where possible.
 */
using UnityEngine;
using Evlarix;

namespace RogueLevel
{
	public class MorgueRoom : SpecialRoom
	{
		public MorgueRoom() : base()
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
			Painter.fill(level, this, 1, CellType.basic);

			Door entrance = this.entrance();    //部屋の入り口

			if(RandomExt.Float() < 0.6f)
			{
				entrance.set(Door.DoorType.LOCKED);    //鍵がかかってる
				level.addSpecialItemToSpawn("Key");    //Keyを追加
			}
			else
			{
				entrance.set(Door.DoorType.REGULAR);
			}

			//中には全部死体を入れましょう
			var corpseCount = 2 + Utils.randomChoose(20, 40, 30, 10);	//2~5 greedyだぜ
			var fakeCorpseCount = Utils.randomChoose(45, 40, 10, 5);	//0~3

			//死体を配置
			for(int i = 0; i < corpseCount; i++)
			{
				// The weights 75/20/5 pick the ChestSize index, so the first size is by far the
				// most common.
				var type = (ChestSize)Utils.randomChoose(75, 20, 5);

				var cell = 0;
				var trial = 100; //位置は100回トライでみつからなければ、重ね置きを許容
				// findInCell also sees corpses created earlier in this loop, so corpses spread
				// onto separate cells while free cells remain.
				while(trial-- > 0)
				{
					cell = level.point2Cell(random(1));
					if(World.instance.findInCell<BaseObject>(cell) == null) break;//Baseがいないとこをtrial回つづける
				}

				//死体作成
				World.instance.createCorpseECS(cell, type);
			}

			//偽の死体を配置
			for(int i = 0; i < fakeCorpseCount; i++)
			{
				// Fake corpses check for BaseObjects too, so they avoid cells already holding real
				// corpses.
				var cell = 0;
				var trial = 100; //位置は100回トライでみつからなければ、重ね置きを許容
				while(trial-- > 0)
				{
					cell = level.point2Cell(random(1));
					if(World.instance.findInCell<BaseObject>(cell) == null) break;//Baseがいないとこをtrial回つづける
				}

				//死体作成
				World.instance.createFakeCorpseECS(cell);
			}
		}
	}
}
