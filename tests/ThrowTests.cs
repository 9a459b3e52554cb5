using System.Text.RegularExpressions;
using Host;
using Xunit;

namespace Game.Tests
{
	public class ThrowTests
	{
		// Base room: the hero starts at (3,4); the floor runs from x 2 to 7, y 2 to 6.
		static Mob mob(Session s, string name, int x, int y)
		{
			Mob m = s.world.createMob(name, x, y);
			// Stays where it is put until something hits it.
			m.state = MobAiState.Passive;
			return m;
		}

		static Session start(int seed)
		{
			Session s = Play.newGame(seed);
			s.execute("wait 4");
			return s;
		}

		static int dealt(string log, string source, string target)
		{
			Match m = Regex.Match(log, source + " dealt ([0-9]+) damage to " + target + "\\.");
			Assert.True(m.Success, log);
			return int.Parse(m.Groups[1].Value);
		}

		[Fact]
		public void throwABombAtAMobThroughTheHost()
		{
			Session s = start(1);
			s.execute("tap 2 6");
			Assert.Contains("You picked up Pipe Bomb.", s.execute("tap 3 6"));
			Mob witch = mob(s, "Witch", 6, 4);
			s.execute("click BagButton");
			s.execute("click Slot1");
			Assert.Contains("Button2: THROW", s.show());
			s.execute("click Button2");
			Assert.Contains("ChooseCellText: Choose where to throw", s.show());

			s.execute("tap 6 4");
			string shown = s.show();
			Assert.DoesNotContain("ChooseCellText", shown);
			Assert.DoesNotContain("Shortcut1:", shown);
			Assert.Empty(s.hero.getBagItems());
			Item bomb = s.world.getItemsAtPos(s.world.getLevel().point2Cell(6, 4))[0];
			Assert.Equal("Pipe Bomb", bomb.name);

			// A timed bomb: it goes off a few turns later (the hero rests meanwhile).
			string log = string.Empty;
			for (int i = 0; i < 5 && !log.Contains("Pipe Bomb dealt"); i++)
			{
				log += s.execute("tap 3 6");
			}
			Assert.Equal(witch.MaxHP - dealt(log, "Pipe Bomb", "Witch"), witch.HP);
			Assert.True(bomb == null);
			Assert.DoesNotContain("* Pipe Bomb", s.show());
			Play.noErrors();
		}

		[Fact]
		public void explosionShapesSquareAndCross()
		{
			// Bomb Plus: a square of range 2 (3x3 around the landing cell), going off on landing.
			Session s = start(1);
			Mob corner = mob(s, "Witch", 6, 5);
			Mob far = mob(s, "Witch", 7, 4);
			Item bomb = s.world.createItemInCharBag("Bomb Plus", s.hero);
			s.execute("click Shortcut1");
			string log = s.execute("tap 5 4");
			Assert.Equal(corner.MaxHP - dealt(log, "Bomb Plus", "Witch"), corner.HP);
			Assert.Equal(far.MaxHP, far.HP);
			Assert.Equal(s.hero.MaxHP, s.hero.HP);
			Assert.True(bomb == null);

			// Molotov Cocktail: a cross of range 2; it sets the hit on fire and leaves its bottle.
			s = start(1);
			corner = mob(s, "Witch", 6, 5);
			Mob side = mob(s, "Witch", 5, 5);
			s.world.createItemInCharBag("Molotov Cocktail", s.hero);
			s.execute("click Shortcut1");
			log = s.execute("tap 5 4");
			// The fire burns on after the blast.
			Assert.True(side.HP < side.MaxHP - dealt(log, "Molotov Cocktail", "Witch"));
			Assert.NotNull(side.findBuff(Buff.BuffType.FireDebuff));
			Assert.Equal(corner.MaxHP, corner.HP);
			Assert.Null(corner.findBuff(Buff.BuffType.FireDebuff));
			Assert.Equal("Beer Bottle", s.world.getItemsAtPos(s.world.getLevel().point2Cell(5, 4))[0].name);
			Play.noErrors();
		}

		[Fact]
		public void aTimedBombGoesOffAfterItsTimeUnlessPickedUp()
		{
			// Picked up again before its time, a planted bomb is defused: it never goes off in the bag.
			Session s = start(1);
			Item bomb = s.world.createItemInCharBag("Pipe Bomb", s.hero);
			int units = s.world.turnManager.getUnitCount();
			s.execute("click Shortcut1");
			s.execute("tap 4 4");
			Assert.Equal(units + 1, s.world.turnManager.getUnitCount());
			Assert.Contains("You picked up Pipe Bomb.", s.execute("tap 4 4"));
			for (int i = 0; i < 5; i++)
			{
				s.execute("tap 4 4");
			}
			Assert.True(bomb != null);
			Assert.Same(bomb, s.hero.getBagItems()[0]);
			Play.noErrors();
		}

		[Fact]
		public void aThrownWeaponHitsAnEnemyAndWears()
		{
			Session s = start(1);
			Mob witch = mob(s, "Witch", 6, 4);
			Equipment knife = (Equipment)s.world.createItemInCharBag("Kitchen Knife", s.hero);
			float durability = knife.Durability;
			s.execute("click BagButton");
			s.execute("click Slot1");
			s.execute("click Button2");
			Match m = Regex.Match(s.execute("tap 6 4"), "You shot Witch \\(([0-9]+)!?\\)");
			Assert.True(m.Success);
			Assert.Equal(witch.MaxHP - int.Parse(m.Groups[1].Value), witch.HP);
			// 3 for the hit, 1 for the landing.
			Assert.Equal(durability - 4, knife.Durability);
			Assert.Equal(s.world.getLevel().point2Cell(6, 4), knife.getPos());
			Assert.Null(knife.Owner);

			// A worn weapon near breaking shows a thumb that throws it straight from the hand.
			s = start(1);
			witch = mob(s, "Witch", 6, 4);
			knife = (Equipment)s.world.createItemInCharBag("Kitchen Knife", s.hero);
			knife.Durability = 10;
			knife.equipFromBag();
			s.execute("wait 1");
			Assert.Contains("WeaponThumb: 20%", s.show());
			s.execute("click WeaponThumb");
			Assert.Contains("ChooseCellText: Choose where to throw", s.show());
			Assert.Contains("You shot Witch", s.execute("tap 6 4"));
			Assert.Null(s.hero.GetEquipment(Character.BodyPart.Hand1));
			Assert.DoesNotContain("WeaponThumb", s.show());
			Assert.Equal(s.world.getLevel().point2Cell(6, 4), knife.getPos());
			Assert.Equal(6, knife.Durability);
			Play.noErrors();
		}

		[Fact]
		public void wandCastsShowTheirEffectAndWearTheWand()
		{
			// Freeze Ray from the bag's CAST button: the target cannot move for a while.
			Session s = start(1);
			Mob zombie = s.world.createMob("Zombie", 6, 4);
			Wand wand = (Wand)s.world.createItemInCharBag("Freeze Ray", s.hero);
			float durability = wand.Durability;
			s.execute("click BagButton");
			s.execute("click Slot1");
			Assert.Contains("Button1: CAST", s.show());
			s.execute("click Button1");
			Assert.Contains("ChooseCellText: Choose where to cast", s.show());
			s.execute("tap 6 4");
			Assert.NotNull(zombie.findBuff(Buff.BuffType.Freeze));
			Assert.Equal(durability - 2, wand.Durability);
			s.execute("tap 3 4");
			s.execute("tap 3 4");
			Assert.Equal(s.world.getLevel().point2Cell(6, 4), zombie.getPos());

			// Death Ray from the shortcut: MaxHP - 2 HP to the target, half of it to the caster.
			s = start(1);
			zombie = s.world.createMob("Zombie", 5, 4);
			zombie.addHP(-6);
			s.world.createItemInCharBag("Death Ray", s.hero);
			s.execute("click Shortcut1");
			Assert.Contains("Death Ray dealt 2 damage to Zombie, and You took 1 damage.", s.execute("tap 5 4"));
			Assert.Equal(2, zombie.HP);
			Assert.Equal(s.hero.MaxHP - 1, s.hero.HP);

			// Chaos Ray turns the target to the human camp; a wand that breaks still casts.
			s = start(1);
			zombie = s.world.createMob("Zombie", 5, 4);
			wand = (Wand)s.world.createItemInCharBag("Chaos Ray", s.hero);
			wand.Durability = 2;
			s.execute("click Shortcut1");
			Assert.Contains("Chaos Ray is broken!", s.execute("tap 5 4"));
			Assert.Contains("Zombie (5,4) HP 10/10 Human", s.show());
			Assert.Empty(s.hero.getBagItems());

			// Holographic Ray: a hologram copy of the target appears next to it, on the hero's side.
			s = start(1);
			zombie = s.world.createMob("Zombie", 5, 4);
			s.world.createItemInCharBag("Holographic Ray", s.hero);
			s.execute("click Shortcut1");
			s.execute("tap 5 4");
			Mob copy = null;
			foreach (Mob other in UnityEngine.Object.FindObjectsOfType(typeof(Mob)))
			{
				if (other != zombie) copy = other;
			}
			Assert.True(copy.IsHologram);
			Assert.Equal("Zombie", copy.name);
			Assert.Equal(s.hero.Camp, copy.Camp);
			Assert.Equal(1, s.world.getLevel().distance(zombie.getPos(), copy.getPos()));
			Play.noErrors();
		}
	}
}
