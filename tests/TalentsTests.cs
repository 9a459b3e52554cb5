/*
 * Tests gene points and talents: picking up a Red Gene stack grants points, activating a talent
 * spends them, and a talent that is too dear or out of reach is refused. Screens come from show()
 * and are searched as text, with label() pulling out one value by its line. One test also fires a
 * FullGeneRecombine event directly, and another uses the gene reinitializer at (4,6) to choose one
 * of three offered bodies.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Host;
using Xunit;

namespace Game.Tests
{
	public class TalentsTests
	{
		// Talent buttons are named after their index in the TalentSystem prefab: Talent3 Maintenance (out of reach at
		// first), Talent19 Greedy (next to Quick Learner, which every hero starts with).
		static void pickUpGenes(Session s, int points)
		{
			s.execute("wait 4");
			// Tapping the cell picks up the stack, and its amount becomes the points gained.
			s.world.createItemInCell("Red Gene", s.world.getLevel().point2Cell(4, 4), points);
			Assert.Contains("gained " + points + " gene points", s.execute("tap 4 4"));
		}

		static string label(string screen, string name)
		{
			// Anchored with Multiline, the pattern matches one whole 'name: value' line and
			// returns the value, or an empty string when no line matches.
			return Regex.Match(screen, "^" + name + ": (.*)$", RegexOptions.Multiline).Groups[1].Value;
		}

		[Fact]
		public void activatingATalentSpendsGenePointsAndItsEffectShows()
		{
			string data = Path.Combine(Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString("N"));
			Session s = Play.start(1, data);
			s.execute("new");
			pickUpGenes(s, 5);
			s.execute("click TalentsButton");
			s.execute("click Talent19");
			string screen = s.show();
			// Five points before activation; Greedy costs 2, leaving 3.
			Assert.Contains("TalentPointsText: Gene points: 5", screen);
			Assert.Contains("TalentDetailText: Greedy | Cash gained +10%. | Price: 2", screen);

			Assert.Contains("spent 2 gene points", s.execute("click ActivateButton"));
			screen = s.show();
			Assert.Contains("TalentPointsText: Gene points: 3", screen);
			Assert.Contains("Price: 2 | Activated", screen);
			// A second activation is refused once the talent is on.
			Assert.Equal("ActivateButton is not interactable", s.execute("click ActivateButton"));

			// Greedy adds 10% to the cash picked up.
			s.execute("click TalentDetailPanel/CloseButton");
			s.execute("click TalentsPanel/CloseButton");
			s.world.createItemInCell("Gold", s.world.getLevel().point2Cell(5, 4), 10);
			s.execute("tap 5 4");
			// 10 gold plus 10% gives 11.
			Assert.Contains("GoldText: $11", s.show());
			Play.noErrors();

			// The talents and the points outlive the run.
			s.quit();
			// Reusing the data folder means the talents and points are read back from it in the
			// new session.
			s = Play.start(1, data);
			s.execute("new");
			Assert.True(GameRunData.Instance.IsTalentActivated(TalentSystem.Instance.talents[18]));
			Assert.Equal(3, GameRunData.Instance.TalentPoints);
			Play.noErrors();
		}

		[Fact]
		public void aTalentTooDearOrOutOfReachCannotBeActivated()
		{
			Session s = Play.newGame(2);
			pickUpGenes(s, 1);
			s.execute("click TalentsButton");
			s.execute("click Talent19");
			// With 1 point the price of 2 is not met: the click returns an empty string and
			// nothing is spent.
			Assert.Equal(string.Empty, s.execute("click ActivateButton"));
			string screen = s.show();
			Assert.Contains("TalentPointsText: Gene points: 1", screen);
			Assert.DoesNotContain("Activated", screen);

			// Maintenance lies two steps from what the hero has: Weapon Care, then Armor Care, open the way.
			GameRunData.Instance.AddTalentPoints(20);
			// Maintenance stays locked until both earlier talents are active; Armor Care appears
			// in the list only after Talent2 is activated.
			s.execute("click Talent3");
			Assert.Equal("ActivateButton is not interactable", s.execute("click ActivateButton"));
			Assert.DoesNotContain("Talent1: Armor Care", s.show());
			s.execute("click Talent2");
			s.execute("click ActivateButton");
			Assert.Contains("Talent1: Armor Care", s.show());
			s.execute("click Talent3");
			Assert.Equal("ActivateButton is not interactable", s.execute("click ActivateButton"));
			s.execute("click Talent1");
			s.execute("click ActivateButton");
			s.execute("click Talent3");
			// 1 + 20 = 21 points; Maintenance costs 4 and 12 remain, so Talent2 and Talent1 cost 5
			// together.
			Assert.Contains("spent 4 gene points", s.execute("click ActivateButton"));
			Assert.Contains("TalentPointsText: Gene points: 12", s.show());

			// A full gene recombination wants 30 points: short of them nothing changes.
			GameEvent recombine = GameEvent.createInstance(Boomlagoon.JSON.JSONObject.Parse("{\"type\": \"FullGeneRecombine\"}"));
			// Keeping the array lets Assert.Same and NotSame tell whether the hero's attribute
			// rates were replaced.
			Hero.RandomAttributeRate[] rates = s.hero.getRandomAttributesRate();
			// At 12 points trigger returns false and spends nothing.
			Assert.False(recombine.trigger(null));
			Assert.Equal(12, GameRunData.Instance.TalentPoints);
			Assert.Same(rates, s.hero.getRandomAttributesRate());
			// 12 + 18 = 30 points: the recombination goes through and uses them all.
			GameRunData.Instance.AddTalentPoints(18);
			Assert.True(recombine.trigger(null));
			s.execute("wait 1");
			Assert.Equal(0, GameRunData.Instance.TalentPoints);
			Assert.NotSame(rates, s.hero.getRandomAttributesRate());
			Assert.Contains("StrText: " + s.hero.getMight(), s.show());
			Play.noErrors();
		}

		[Fact]
		public void theGeneReinitializerOffersThreeBodiesOnceAndAppliesTheChosenOne()
		{
			Session s = Play.newGame(3);
			s.execute("wait 4");
			s.execute("click StatsButton");
			string before = s.show();
			s.execute("click StatsPanel/CloseButton");
			s.execute("tap 4 5");
			s.execute("tap 4 6");
			string screen = s.show();
			// The three body labels read from the screen must all differ.
			string[] bodies = { label(screen, "Body1"), label(screen, "Body2"), label(screen, "Body3") };
			Assert.Equal(3, bodies.Distinct().Count());

			s.execute("click Body2");
			string[] names = { "MAX HP", "STR", "HIT", "CRI", "SPD" };
			for (int i = 0; i < names.Length; i++)
			{
				// Each of the five stats in the chosen body's text must name the hero's rate for
				// it, lower-cased.
				Assert.Contains(names[i] + " " + s.hero.getRandomAttributesRate()[i].ToString().ToLower(), bodies[1]);
			}
			// The choice leaves no click block behind.
			Assert.Equal(0, UI.ClickBlockCount);
			s.execute("click StatsButton");
			screen = s.show();
			// The chosen body's text ends with the traits shown on the stats panel, and STR and HP
			// show the new body; STR must differ from the earlier screen.
			Assert.EndsWith(" | " + label(screen, "TraitsText"), bodies[1]);
			Assert.Contains("StrText: " + s.hero.getMight(), screen);
			Assert.Contains("HPText: " + s.hero.HP + " / " + s.hero.MaxHP, screen);
			Assert.DoesNotContain("StrText: " + s.hero.getMight(), before);

			// One use only.
			s.execute("click StatsPanel/CloseButton");
			// Tapping the reinitializer again offers no bodies.
			s.execute("tap 4 6");
			Assert.DoesNotContain("Body1: ", s.show());
			Play.noErrors();
		}
	}
}
