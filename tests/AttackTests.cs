/*
 * xUnit tests that drive a seeded game Session through text commands such as "wait" and "tap x y"
 * and check combat: melee kills, hit, miss and critical rolls, experience and level-ups, ranged
 * shots, a weapon drop effect and several boss behaviours. Most tests start with Play.newGame,
 * wait four, spawn mobs with createMob at grid points, then read the log strings that execute
 * returns, the hero and mob state and the screen dump from s.show(). A mob reference compares
 * equal to null once the mob object is destroyed, which the loops use to stop early. Every test
 * ends with Play.noErrors().
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Host;
using Xunit;

namespace Game.Tests
{
	public class AttackTests
	{
		// Base room: the hero starts at (3,4); the floor runs from x 2 to 7.
		static int cell(Session s, int x, int y)
		{
			// Turns a grid point into the level's cell index, the form that getPos, findActor,
			// distance and createItemInCell work with.
			return s.world.getLevel().point2Cell(x, y);
		}

		/// <summary>
		/// Scans every cell of the map and gathers the ground items within distance 1 of center,
		/// center included; cells where getItemsAtPos gives null are skipped before AddRange.
		/// </summary>
		static List<Item> itemsAround(Session s, int center)
		{
			Level level = s.world.getLevel();
			List<Item> items = new List<Item>();
			for (int c = 0; c < level.map.Count; c++)
			{
				if (level.distance(center, c) <= 1 && s.world.getItemsAtPos(c) != null)
				{
					items.AddRange(s.world.getItemsAtPos(c));
				}
			}
			return items;
		}

		[Fact]
		public void tapAnAdjacentEnemyUntilItDies()
		{
			Session s = Play.newGame(4);
			s.execute("wait 4");
			Hero hero = s.hero;
			Mob zombie = s.world.createMob("Zombie", 4, 4);
			// Counted before the fight so the kill can be checked as exactly one unit leaving the
			// turn manager.
			int units = s.world.turnManager.getUnitCount();

			string log = s.execute("tap 4 4");
			Assert.Contains("You hit Zombie (", log);
			// The hit shows on the mob's HP bar.
			CharHUD hud = zombie.getHUD();
			Assert.True(zombie.HP < zombie.MaxHP);
			Assert.True(hud.hpBarRoot.activeInHierarchy);
			// The bar's x scale is the HP fraction, compared to three decimal places; for example
			// 12 of 20 HP must give 0.6.
			Assert.Equal((float)zombie.HP / zombie.MaxHP, hud.hpBar.transform.localScale.x, 3);
			// Up to 15 more taps; the loop ends early once the destroyed zombie compares equal to
			// null.
			for (int i = 0; i < 15 && zombie != null; i++)
			{
				log += s.execute("tap 4 4");
			}

			Assert.True(zombie == null);
			Assert.Null(s.world.findActor(cell(s, 4, 4)));
			Assert.Equal(units - 1, s.world.turnManager.getUnitCount());
			Assert.Contains("Zombie died.", log);
			Assert.NotEmpty(itemsAround(s, cell(s, 4, 4)));
			Assert.Equal(1, hero.enemiesKilled);
			// Zombie design exp 18, +10% from the talent active at start.
			Assert.Equal(20, hero.getExp());
			Assert.DoesNotContain("Zombie (4,4)", s.show());
			Play.noErrors();
		}

		[Fact]
		public void meleeHitsMissesAndCriticals()
		{
			Session s = Play.newGame(2);
			s.execute("wait 4");
			Hero hero = s.hero;
			Mob witch = s.world.createMob("Witch", 4, 4);
			// Bare hands: 1d2 + might points + attack bonus, x1.5 on a critical.
			float bonus = hero.getStatisticEffectPointsZombieHero(hero.getMight()) + hero.getAttackBonus();
			// With a bonus of 1.4, for example, a normal hit is 2 or 3 (2.4 and 3.4 rounded) and a
			// critical 4 or 5 (3.6 and 5.1 rounded).
			int[] normal = { UnityEngine.Mathf.RoundToInt(1 + bonus), UnityEngine.Mathf.RoundToInt(2 + bonus) };
			int[] critical = { UnityEngine.Mathf.RoundToInt((1 + bonus) * 1.5f), UnityEngine.Mathf.RoundToInt((2 + bonus) * 1.5f) };
			witch.state = MobAiState.Passive;
			int misses = 0, hits = 0, crits = 0;
			for (int i = 0; i < 150; i++)
			{
				// The witch is topped up before each swing so it stays alive for all 150 and the
				// HP drop can be read as before minus points.
				witch.addHP(1000);
				int before = witch.HP;
				string log = s.execute("tap 4 4");
				// The pattern is anchored to the whole log, so any other line in a tap's log fails
				// the test; group 1 is "miss" or the number part, group 2 the damage, group 3 "!"
				// on a critical, so "log: You hit Witch (5!)" gives 5 and "!".
				Match m = Regex.Match(log, @"^log: You hit Witch \((miss|(\d+)(!?))\)$");
				Assert.True(m.Success, log);
				if (m.Groups[1].Value == "miss")
				{
					Assert.Equal(before, witch.HP);
					misses++;
					continue;
				}
				int points = int.Parse(m.Groups[2].Value);
				Assert.Equal(before - points, witch.HP);
				if (m.Groups[3].Value == "!")
				{
					Assert.Contains(points, critical);
					crits++;
				}
				else
				{
					Assert.Contains(points, normal);
					hits++;
				}
			}
			// Hand attack bonus about 1 against AC 4: about 68% hit, a few percent critical.
			Assert.InRange(misses, 30, 70);
			Assert.True(hits > 0 && crits > 0, hits + " hits, " + crits + " criticals");
			Play.noErrors();
		}

		[Fact]
		public void levelUpAtTheThresholdOneLevelPerGain()
		{
			Session s = Play.newGame(5);
			s.execute("wait 4");
			Hero hero = s.hero;
			int maxHP = hero.MaxHP;
			Assert.Equal(180, hero.getExpToNextLevel());

			// Gains are raised 10% by the talent active at start: 163 -> 179, then 1 -> 1.
			hero.addExp(163);
			Assert.Equal(179, hero.getExp());
			Assert.Contains("LevelText: LEVEL 1", s.show());
			hero.addExp(1);
			Assert.Equal(180, hero.getExp());
			// Once level 2 is reached at 180 exp, the next threshold becomes 360.
			Assert.Equal(360, hero.getExpToNextLevel());
			Assert.True(hero.MaxHP > maxHP);
			Assert.Contains("You reached level 2", string.Join("\n", GLog.getFullLogs()));
			Assert.Contains("LevelText: LEVEL 2", s.show());

			// Enough for several levels still gives one.
			hero.addExp(2000);
			// 2000 exp passes both 360 and 600, yet the threshold only moves one step from 360 to
			// 600.
			Assert.Equal(600, hero.getExpToNextLevel());
			Assert.Contains("LevelText: LEVEL 3", s.show());
			Play.noErrors();
		}

		[Fact]
		public void rangedShotsAtRange()
		{
			Session s = Play.newGame(6);
			s.execute("wait 4");
			Hero hero = s.hero;
			Equipment slingshot = s.world.createItemInCharBag("Slingshot", hero) as Equipment;
			Assert.True(slingshot.equipFromBag());
			s.execute("wait 1");
			// A mob that stays put, 5 cells from (2,4): out of the slingshot's range of 4.
			Mob witch = s.world.createMob("Witch", 7, 4);
			witch.state = MobAiState.Passive;
			// A tap on the cell west of (3,4) moves the hero there, five cells from the witch.
			s.execute("tap 2 4");
			Assert.Equal(cell(s, 2, 4), hero.getPos());

			// Out of range: a step closer, then the shot, in one tap; then a shot from where it stands.
			string log = s.execute("tap 7 4");
			Assert.Equal(cell(s, 3, 4), hero.getPos());
			// Either a miss or a number, with "!" on a critical, is accepted, since the roll is
			// random.
			Assert.Matches(@"You shot Witch \((miss|\d+!?)\)", log);
			log = s.execute("tap 7 4");
			Assert.Equal(cell(s, 3, 4), hero.getPos());
			Assert.Matches(@"You shot Witch \((miss|\d+!?)\)", log);
			Assert.True(witch.HP < witch.MaxHP);

			// A ranged mob hunting the hero shoots it from its range of 3.
			Mob spitfires = s.world.createMob("Spitfires", 6, 4);
			spitfires.state = MobAiState.Hunting;
			int hp = hero.HP;
			log = string.Empty;
			for (int i = 0; i < 4; i++)
			{
				log += s.execute("tap 3 4");
			}
			Assert.Contains("Spitfires attacked You (", log);
			Assert.True(hero.HP < hp);
			// After four taps the spitfires is still three cells away, its range, instead of
			// closing to melee.
			Assert.Equal(3, s.world.getLevel().distance(hero.getPos(), spitfires.getPos()));
			Play.noErrors();
		}

		[Fact]
		public void aDropWeaponEffectDropsAWeaponOnAHit()
		{
			Session s = Play.newGame(2);
			s.execute("wait 4");
			Item knife = s.world.createItemInCell("Kitchen Knife", cell(s, 4, 4));
			// FromJsonOverwrite fills the new component's fields with chance 1 and dropItemType 2;
			// the test then expects a weapon beside the witch after the first hit that hurts it.
			UnityEngine.JsonUtility.FromJsonOverwrite("{\"chance\": 1, \"dropItemType\": 2}", knife.gameObject.AddComponent<WeaponEffectDropItem>());
			// This tap must put the knife in the hero's bag, since equipFromBag is asserted right
			// after.
			s.execute("tap 4 4");
			Assert.True((knife as Equipment).equipFromBag());
			Mob witch = s.world.createMob("Witch", 5, 4);
			witch.state = MobAiState.Passive;
			for (int i = 0; i < 20 && witch.HP == witch.MaxHP; i++)
			{
				s.execute("tap 5 4");
			}
			Assert.True(witch.HP < witch.MaxHP);
			// Assert.Single needs exactly one item within distance 1 of the witch, and it must be
			// a Weapon.
			Item drop = Assert.Single(itemsAround(s, witch.getPos()));
			Assert.True(drop is Weapon, drop.name);
			Play.noErrors();
		}

		[Fact]
		public void aHuntingMobClosesInAndHurtsTheHero()
		{
			Session s = Play.newGame(8);
			s.execute("wait 4");
			Hero hero = s.hero;
			Mob cerberus = s.world.createMob("Cerberus", 7, 4);
			string log = string.Empty;
			// Taps on the hero's own cell until he first loses HP, at most 8 times.
			for (int i = 0; i < 8 && hero.HP == hero.MaxHP; i++)
			{
				log += s.execute("tap 3 4");
			}
			Assert.True(s.world.getLevel().adjacent(hero.getPos(), cerberus.getPos()));
			Assert.Contains("Cerberus attacked You (3)", log);
			Assert.True(hero.HP < hero.MaxHP);
			// The screen dump shows the hero's point and HP as current/max, so it must match the
			// values after the hit.
			Assert.Contains("hero at (3,4)  HP " + hero.HP + "/" + hero.MaxHP, s.show());
			Play.noErrors();
		}

		[Fact]
		public void theRockerKeepsFightingWhileItsFansLive()
		{
			Session s = Play.newGame(1);
			s.execute("wait 4");
			Mob rocker = s.world.createMob("Rocker", 4, 4);
			// A boss starts guarding the exit.
			s.execute("wait 1");
			rocker.state = MobAiState.Hunting;
			string log = string.Empty;
			for (int i = 0; i < 14; i++)
			{
				// The hero is set back to full HP before each of the 14 taps.
				s.hero.addHP(s.hero.MaxHP);
				log += s.execute("tap 3 4");
			}
			// It acts on turns 4 and 5 of each 6, calls its fans on the 7th, then acts on the 10th and 11th.
			int fans = log.IndexOf("Super Fans I");
			Assert.True(fans > 0);
			Assert.Contains("Rocker attacked You", log.Substring(fans));
			Play.noErrors();
		}

		[Fact]
		public void aQueenOutOfReachLaysEggsAroundItself()
		{
			Session s = Play.newGame(1);
			s.execute("wait 4");
			Mob queen = s.world.createMob("Queen", 7, 4);
			queen.state = MobAiState.Hunting;
			for (int i = 0; i < 6; i++)
			{
				s.execute("tap 3 4");
			}
			List<Item> eggs = s.world.findItemsOnGround("Egg");
			Assert.NotNull(eggs);
			foreach (Item egg in eggs)
			{
				// Each egg on the ground must lie between 1 and 4 cells from the queen.
				Assert.InRange(s.world.getLevel().distance(queen.getPos(), egg.getPos()), 1, 4);
			}
			Play.noErrors();
		}

		[Fact]
		public void theRevivedRangedTwinActsAgain()
		{
			Session s = Play.newGame(1);
			s.execute("wait 4");
			MobPresidentGeminiMelee melee = (MobPresidentGeminiMelee)s.world.createMob("Aspect of Gemini-M", 7, 6);
			MobPresidentGeminiRanged ranged = (MobPresidentGeminiRanged)s.world.createMob("Aspect of Gemini-R", 7, 4);
			// The twins are linked both ways, so each one knows the other.
			melee.setMyTwin(ranged);
			ranged.setMyTwin(melee);
			s.execute("wait 1");
			melee.state = MobAiState.Passive;
			s.hero.setBaseMaxHP(500);
			ranged.damage(new Damage(1000, false, Damage.DamageType.Attack), s.hero);
			Assert.True(ranged.isDead());
			string log = string.Empty;
			// Taps until the ranged twin is no longer dead, at most 20 times.
			for (int i = 0; i < 20 && ranged.isDead(); i++)
			{
				log += s.execute("tap 3 4");
			}
			// It comes back with half its MaxHP in integer division, for example 30 for 60 or 30
			// for 61.
			Assert.Equal(ranged.MaxHP / 2, ranged.HP);
			s.hero.addHP(500);
			// With the hero at full HP again, up to 4 taps until he takes damage, which shows the
			// revived twin acting.
			for (int i = 0; i < 4 && s.hero.HP == s.hero.MaxHP; i++)
			{
				log += s.execute("tap 3 4");
			}
			Assert.True(s.hero.HP < s.hero.MaxHP, log);
			Play.noErrors();
		}

		[Fact]
		public void statEffectPointsNeverDropAsTheStatRises()
		{
			Session s = Play.newGame(1);
			// Each stat from 1 to 59 is compared with the one below, covering 0 to 59: points may
			// stay flat but must never fall.
			for (int stat = 1; stat < 60; stat++)
			{
				Assert.True(s.hero.getStatisticEffectPointsMightAndMagic(stat) >= s.hero.getStatisticEffectPointsMightAndMagic(stat - 1), "stat " + stat);
			}
			Play.noErrors();
		}
	}
}
