/*
 * Tests death and what follows it. A killed hero restarts in the base as a new Hero with part of
 * its gold, and the score terminal lists the last and best runs. An equipped Angel Ring revives
 * once, and GameRunData keeps the twenty best scores through a save and reload. Deaths are caused
 * by calling damage directly with at least the hero's HP, then letting time pass with "wait".
 */
using System.Linq;
using Host;
using UnityEngine.Headless;
using Xunit;

namespace Game.Tests
{
	public class DeathTests
	{
		[Fact]
		public void deathRestartsWithRebornGoldAndTheScoreTerminalShowsTheRun()
		{
			Session s = Play.newGame(1);
			s.execute("wait 4");
			s.execute("tap 4 4");
			Hero hero = s.hero;
			hero.addGold(300);
			Mob zombie = s.world.createMob("Zombie", 5, 4);
			// The score text is taken before death so it can be matched against the terminal after
			// the restart.
			string score = hero.GetScoreText(false);

			hero.damage(new Damage(hero.HP, false, Damage.DamageType.Attack), zombie);
			string log = s.execute("wait 12");
			Assert.Contains("You are killed by Zombie.", log);
			Assert.Contains("Game over.", log);
			Assert.Same(hero, s.hero);
			Assert.Contains("Your mind goes blank...", s.show());

			log = s.execute("wait 3");
			Assert.Contains("You enter the base.", log);
			// The restart builds a new Hero object, so s.hero now differs from the one kept above.
			Assert.NotSame(hero, s.hero);
			// A thirtieth of the 300 gold carries over.
			Assert.Equal(10, s.hero.Gold);
			Assert.Equal(30, s.hero.HP);
			s.execute("tap 3 3");
			s.execute("tap 3 2");
			string shown = s.show();
			Assert.Contains("CodeNameText: Neo0002", shown);
			// The terminal shows the saved score with its newlines replaced by " | "; its last
			// line is the entry used in the best-scores list.
			Assert.Contains("ScoreText: Last run of Neo0001 | " + score.Replace("\n", " | "), shown);
			Assert.Contains("BestScoresText: 1. " + score.Split('\n').Last() + "  Last run of Neo0001", shown);
			Play.noErrors();
		}

		[Fact]
		public void theAngelRingResurrectsOnceAndIsConsumed()
		{
			Session s = Play.newGame(2);
			s.execute("wait 4");
			Hero hero = s.hero;
			Mob zombie = s.world.createMob("Zombie", 4, 4);
			zombie.state = MobAiState.Passive;
			Equipment ring = (Equipment)s.world.createItemInCharBag("Angel Ring", hero);
			Assert.True(ring.equipFromBag());
			s.execute("wait 1");
			hero.damage(new Damage(100, false, Damage.DamageType.Attack), zombie);
			string log = s.execute("wait 2");
			Assert.Equal(hero.MaxHP, hero.HP);
			Assert.Contains("Angel Ring brings you back to life!", log);
			Assert.DoesNotContain("Game over.", log);
			// Compared with == instead of Assert.Null because the ring is destroyed, and Unity's
			// overloaded == reports a destroyed object as null.
			Assert.True(ring == null);
			Assert.Null(hero.GetEquipment(Character.BodyPart.Finger1));
			Assert.Null(hero.findItemInBag("Angel Ring"));
			// The hero stands up and acts again.
			s.execute("tap 3 5");
			// point2Cell turns (3,5) into the same cell index that getPos returns.
			Assert.Equal(s.world.getLevel().point2Cell(3, 5), hero.getPos());

			// With the ring spent, a second lethal hit ends the game.
			hero.damage(new Damage(100, false, Damage.DamageType.Attack), zombie);
			Assert.Contains("Game over.", s.execute("wait 1"));
			Play.noErrors();
		}

		[Fact]
		public void bestScoresKeepTheTwentyHighestFirstAcrossALoad()
		{
			Play.newGame(3);
			GameRunData data = GameRunData.Instance;
			// 22 runs in mixed order: 0, 70, 140, ..., scores 0..210 by tens.
			for (int i = 0; i < 22; i++)
			{
				// Because 7 and 22 share no factor, i * 7 % 22 visits each of 0..21 once; for
				// example i = 3 gives 21, score 210, and i = 4 gives 6, score 60.
				int score = i * 7 % 22 * 10;
				data.SetLastRunScore(score, "run " + score);
			}
			data.Save();

			Play.start(3, Player.DataPath);
			data = GameRunData.Instance;
			// The two lowest scores, 0 and 10, drop out; the other twenty come highest first, from
			// 210 down to 20.
			Assert.Equal(Enumerable.Range(2, 20).Select(i => i * 10).Reverse(), data.BestScores20.Select(r => r.score));
			Assert.Equal("run 210", data.BestScores20[0].detail);
			// The last run written is i = 21: 147 % 22 = 15, so the text is "run 150".
			Assert.Equal("run " + 21 * 7 % 22 * 10, data.LastRunScore);
			Play.noErrors();
		}
	}
}
