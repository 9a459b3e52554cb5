/*
 * Xunit tests that start a game with Play.newGame and drive it through the host's text commands
 * ("tap x y" on a cell, "click Name" on a UI element), then check the hero's bag, equipment and
 * the screen dump from show(). Items are placed with the world's create methods and picked up by
 * tapping their cells. They are used or equipped through the bag modal and taken off through the
 * stats panel. Each test ends with Play.noErrors, so any logged error fails it.
 */
using System.Collections.Generic;
using Xunit;

namespace Game.Tests
{
	public class BagTests
	{
		// Drops an item dx cells right of the hero's start (3,4) in the base.
		static void drop(Host.Session s, string name, int amount, int dx)
		{
			// getPos() is a row-major cell index, so adding dx moves along the same row; dx 1 puts
			// the item on (4,4), the cell the tests tap first.
			s.world.createItemInCell(name, s.hero.getPos() + dx, amount);
		}

		static List<Item> bag(Host.Session s)
		{
			return s.hero.getBagItems();
		}

		[Fact]
		public void pickUpUseEquipAndTakeOffThroughTheHost()
		{
			var s = Play.newGame(1);
			drop(s, "Health Potion", 2, 1);
			drop(s, "Gold", 25, 2);
			drop(s, "Kitchen Knife", 1, 3);
			// Taking 15 HP first leaves room for the potion's heal, which is checked below as
			// exactly hp + 10.
			s.hero.addHP(-15);
			s.execute("tap 4 4");
			s.execute("tap 5 4");
			s.execute("tap 6 4");
			string shown = s.show();
			// No "* " item line left on screen means all three drops were picked up; the gold goes
			// to the counter rather than the bag.
			Assert.DoesNotContain("* ", shown);
			Assert.Contains("GoldText: $25", shown);

			s.execute("click BagButton");
			s.execute("click Slot1");
			Assert.Contains("ModalTitleText: Health Potion", s.show());
			int hp = s.hero.HP;
			s.execute("click Button1");
			Assert.Equal(hp + 10, s.hero.HP);
			// The two potions share Slot1, so one use leaves a count of 1 there.
			Assert.Contains("Slot1: 1", s.show());

			s.execute("click Slot2");
			Assert.Contains("Button1: EQUIP", s.show());
			s.execute("click Button1");
			s.execute("click StatsButton");
			Assert.Matches("Hand1Slot: [0-9]+%", s.show());
			s.execute("click Hand1Slot");
			shown = s.show();
			Assert.Contains("ModalTitleText: Kitchen Knife", shown);
			Assert.Contains("ModalText: DAMAGE: 1d", shown);
			s.execute("click Button1");
			Assert.DoesNotContain("Hand1Slot:", s.show());
			// Taking the knife off puts it back into the bag behind the remaining potion stack, at
			// index 1.
			Assert.Equal("Kitchen Knife", bag(s)[1].name);
			Play.noErrors();
		}

		[Fact]
		public void stacksMergeAndAFullBagRefusesOthers()
		{
			var s = Play.newGame(1);
			s.world.createItemInCharBag("Pipe Bomb", s.hero, 2);
			// Starting at 1 fills the bag exactly: the Pipe Bomb stack plus BagCapacity minus 1
			// caps.
			for (int i = 1; i < Design.BagCapacity; i++)
			{
				s.world.createItemInCharBag("Cap", s.hero, 1);
			}
			drop(s, "Pipe Bomb", 3, 1);
			drop(s, "Kitchen Knife", 1, 2);
			s.execute("tap 4 4");
			// The 3 dropped Pipe Bombs merge into the stack of 2 despite the full bag, leaving the
			// cell with no item list (null) and the stack at 5.
			Assert.Null(s.world.getItemsAtPos(s.hero.getPos()));
			Assert.Equal(5, bag(s)[0].Amount);
			s.execute("tap 5 4");
			Assert.Equal(Design.BagCapacity, bag(s).Count);
			// With no free slot the knife stays on the cell the hero now stands on.
			Assert.Equal("Kitchen Knife", s.world.getItemsAtPos(s.hero.getPos())[0].name);
			Assert.Contains("Your bag is full.", s.show());
			Play.noErrors();
		}

		[Fact]
		public void equipSwapsTheOldItemBackAndTakeOffNeedsRoom()
		{
			var s = Play.newGame(1);
			var knife = (Equipment)s.world.createItemInCharBag("Kitchen Knife", s.hero, 1);
			var bat = (Equipment)s.world.createItemInCharBag("Baseball Bat", s.hero, 1);
			Assert.True(knife.equipFromBag());
			s.settle(1);
			Assert.True(bat.equipFromBag());
			s.settle(1);
			Assert.Same(bat, s.hero.GetEquipment(Character.BodyPart.Hand1));
			// Equipping the bat over the knife sends the knife back, so it is the only bag item.
			Assert.Equal(new[] { knife }, bag(s).ToArray());

			// A helmet has a slot in the stats panel too.
			Assert.True(((Equipment)s.world.createItemInCharBag("Cap", s.hero, 1)).equipFromBag());
			s.settle(1);

			while (bag(s).Count < Design.BagCapacity)
			{
				s.world.createItemInCharBag("Cap", s.hero, 1);
			}
			// With the bag full, takeoff returns false and the bat stays in Hand1 with the bag
			// unchanged.
			Assert.False(bat.takeoff());
			Assert.Same(bat, s.hero.GetEquipment(Character.BodyPart.Hand1));
			Assert.Equal(Design.BagCapacity, bag(s).Count);
			Play.noErrors();
		}
	}
}
