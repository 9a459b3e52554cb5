/*
 * Tests the infection mechanics: Bloodlust's damage, healing and cooldown, and a strong Skill CD
 * trait that shortens it. They also cover the hero's form and camp at infection thresholds,
 * Antiserum and Zombie Makeup used from the bag, and how changeInfection scales and clamps
 * changes. Mobs are placed in the base room with a fixed AI state and an optional HP loss. Turns
 * pass by tapping the hero's own cell (3,4), which rests. useFirstBagItem always acts on Slot1
 * through the bag UI, so each test puts only one kind of item in the bag.
 */
using Host;
using Xunit;

namespace Game.Tests
{
	public class InfectionTests
	{
		// Base room: the hero starts at (3,4); the floor runs from x 2 to 7.
		static Mob mob(Session s, string name, int x, int y, MobAiState state, int hpLoss = 0)
		{
			Mob m = s.world.createMob(name, x, y);
			m.state = state;
			// hpLoss is applied as a negative addHP, so the default 0 leaves the mob at full HP.
			m.addHP(-hpLoss);
			return m;
		}

		static string bodySprite(Session s)
		{
			// The sprite name of the portrait's body tells which form is drawn, by its prefix.
			return s.world.ui.heroPortrait.body.sprite.name;
		}

		static void useFirstBagItem(Session s)
		{
			s.execute("click BagButton");
			s.execute("click Slot1");
			s.execute("click Button1");
			s.execute("click CloseButton");
		}

		[Fact]
		public void bloodlustHurtsZombiesHealsHumansDropsGenesAndCoolsDown()
		{
			Session s = Play.newGame(1);
			s.execute("wait 4");
			Mob weak = mob(s, "Zombie", 4, 4, MobAiState.Passive, 5);
			Mob zombie = mob(s, "Zombie", 5, 5, MobAiState.Passive);
			Mob far = mob(s, "Zombie", 6, 4, MobAiState.Passive);
			Mob man = mob(s, "Man", 2, 4, MobAiState.Passive, 5);

			string log = s.execute("click SkillButton");
			Assert.Contains("You feel the power!", log);
			// Level 1: 6 damage up to 2 cells away; the human camp is healed by half of it.
			Assert.True(weak == null);
			Assert.Contains("Zombie died.", log);
			Assert.Contains(" Gene (", s.show());
			// (5,5) is within 2 cells of the hero at (3,4), so it takes the full 6; far at (6,4)
			// is 3 away and keeps full HP.
			Assert.Equal(zombie.MaxHP - 6, zombie.HP);
			Assert.Equal(far.MaxHP, far.HP);
			// The man lost 5 and was healed 3, half of 6, ending at MaxHP minus 2.
			Assert.Equal(man.MaxHP - 2, man.HP);
			string shown = s.show();
			Assert.Contains("InfectionText: 15%", shown);
			// Right after the cast the label counts 29 turns left, and the button refuses clicks.
			Assert.Contains("SkillButton: Bloodlust (29)", shown);
			Assert.Equal("SkillButton is not interactable", s.execute("click SkillButton"));

			// The cooldown is 30 turns: the cast's own and 29 rests.
			for (int i = 0; i < 28; i++)
			{
				s.execute("tap 3 4");
			}
			// After 28 rests the label shows 1; the next rest makes the skill ready, shown as the
			// bare name followed by a newline.
			Assert.Contains("SkillButton: Bloodlust (1)", s.show());
			s.execute("tap 3 4");
			Assert.Contains("SkillButton: Bloodlust\n", s.show());
			// The second cast kills the zombie, which already lost 6 HP to the first one.
			Assert.Contains("Zombie died.", s.execute("click SkillButton"));
			Assert.True(zombie == null);
			Play.noErrors();
		}

		[Fact]
		public void aStrongSkillCdTraitShortensTheCooldown()
		{
			Session s = Play.newGame(1);
			s.execute("wait 4");
			// A body's first trait is its strong one: "Skill CD -15%".
			Hero.RandomInitAttributes body = new Hero.RandomInitAttributes(true);
			body.traitsDefine.Add(Hero.Traits.SkillCD);
			s.hero.applyRandomAttributes(body);
			s.execute("click SkillButton");
			// turns counts the cast as 1, then each rest until the button is interactable; the cap
			// of 40 ends the loop if it never becomes ready.
			int turns = 1;
			while (!s.world.ui.skillButton.interactable && turns < 40)
			{
				s.execute("tap 3 4");
				turns++;
			}
			// 27 turns against the 30 taken without the trait in the test above.
			Assert.Equal(27, turns);
			Play.noErrors();
		}

		[Fact]
		public void formsFollowTheInfectionThresholdsAndAntiserumTurnsBack()
		{
			Session s = Play.newGame(2);
			s.execute("wait 4");
			Hero hero = s.hero;
			s.world.createItemInCharBag("Antiserum", hero, 2);
			mob(s, "Zombie", 4, 4, MobAiState.Hunting);

			// Starting from 0, 49 is still human and one more point reaches 50, the hybrid
			// threshold.
			hero.changeInfection(49);
			Assert.Equal(Hero.HeroForm.Human, hero.getHeroForm());
			hero.changeInfection(1);
			Assert.Equal(Hero.HeroForm.HybridZombie, hero.getHeroForm());
			Assert.Equal(Camp.Human, hero.Camp);
			Assert.StartsWith("midman_", bodySprite(s));
			// A hybrid keeps the human camp, so the form text still reads human although the
			// sprite is midman_.
			Assert.Contains("FormText: human", s.show());
			// 89 stays hybrid; the next point reaches 90, where the hero becomes a zombie in the
			// zombie camp.
			hero.changeInfection(39);
			Assert.Equal(Hero.HeroForm.HybridZombie, hero.getHeroForm());
			hero.changeInfection(1);
			Assert.Equal(Hero.HeroForm.Zombie, hero.getHeroForm());
			Assert.Equal(Camp.Zombie, hero.Camp);
			Assert.StartsWith("zombie_", bodySprite(s));
			string shown = s.show();
			Assert.Contains("FormText: zombie", shown);
			Assert.Contains("InfectionText: 90%", shown);

			// A zombie hero is no prey for the zombie next to it.
			string log = s.execute("tap 3 4") + s.execute("tap 3 4");
			Assert.DoesNotContain("attacked You", log);

			// The first Antiserum takes the hero from zombie back to hybrid and the human camp;
			// the second makes it human.
			useFirstBagItem(s);
			Assert.Equal(Hero.HeroForm.HybridZombie, hero.getHeroForm());
			Assert.Equal(Camp.Human, hero.Camp);
			Assert.Contains("FormText: human", s.show());
			useFirstBagItem(s);
			Assert.Equal(Hero.HeroForm.Human, hero.getHeroForm());
			Assert.StartsWith("man_", bodySprite(s));
			Assert.Contains("You turned back into a human!", s.show());
			Play.noErrors();
		}

		[Fact]
		public void camouflageEndsOnAttackOrWhenItsTimeRunsOut()
		{
			Session s = Play.newGame(3);
			s.execute("wait 4");
			Hero hero = s.hero;
			s.world.createItemInCharBag("Zombie Makeup", hero, 2);
			mob(s, "Zombie", 4, 4, MobAiState.Hunting);
			mob(s, "Man", 2, 4, MobAiState.Passive);

			useFirstBagItem(s);
			// The camp that others see changes; the form shown stays the real one.
			Assert.Equal(Camp.Zombie, hero.Camp);
			Assert.Equal(Hero.HeroForm.Camouflage, hero.getHeroForm());
			string shown = s.show();
			Assert.Contains("You disguised as a zombie.", shown);
			Assert.Contains("FormText: human", shown);
			string log = s.execute("tap 3 4") + s.execute("tap 3 4");
			Assert.DoesNotContain("Zombie attacked You", log);

			// Tapping the man's cell attacks him, and that attack ends the disguise at once.
			s.execute("tap 2 4");
			Assert.Equal(Camp.Human, hero.Camp);
			Assert.Equal(Hero.HeroForm.Human, hero.getHeroForm());
			log = s.show();
			Assert.Contains("You hit Man", log);
			Assert.Contains("You turned back into a human!", log);
			// The zombie that lost sight of its prey comes back for it.
			log = s.execute("tap 3 4") + s.execute("tap 3 4") + s.execute("tap 3 4") + s.execute("tap 3 4");
			Assert.Contains("Zombie attacked You", log);

			// Unbroken, it lasts 10000 time units: the turn of the use and nine rests.
			useFirstBagItem(s);
			// After the use and 8 rests the disguise still holds; the ninth rest ends it.
			for (int i = 0; i < 8; i++)
			{
				s.execute("tap 3 4");
			}
			Assert.Equal(Camp.Zombie, hero.Camp);
			s.execute("tap 3 4");
			Assert.Equal(Camp.Human, hero.Camp);
			Play.noErrors();
		}

		[Fact]
		public void infectionChangesAreScaledByTheRateAndClamped()
		{
			Session s = Play.newGame(1);
			s.execute("wait 4");
			Hero hero = s.hero;
			// Immune System: human gains are 15% slower.
			Talent immune = System.Array.Find(TalentSystem.Instance.talents, t => t.type == TalentType.HumanInfection);
			// Granting exactly the talent's price in points lets ActivateTalent succeed.
			GameRunData.Instance.AddTalentPoints(immune.price);
			Assert.True(GameRunData.Instance.ActivateTalent(immune));

			hero.changeInfection(20);
			// A gain of 20 slowed by 15% gives 17; the loss of 10 is not scaled, leaving 7
			// (checked to 3 decimals).
			Assert.Equal(17f, hero.Infection(), 3);
			hero.changeInfection(-10);
			Assert.Equal(7f, hero.Infection(), 3);
			// Adding 200 is clamped at 100, and the log reports the real change of 93.
			hero.changeInfection(200);
			Assert.Equal(100f, hero.Infection());
			Assert.Contains("Your infection increased by 93%", s.show());
			// In zombie form the talent no longer slows gains.
			hero.changeInfection(-8);
			hero.changeInfection(4);
			// At 100 the hero is a zombie: 100 - 8 = 92, plus an unscaled 4 gives 96.
			Assert.Equal(96f, hero.Infection(), 3);
			hero.changeInfection(-200);
			Assert.Equal(0f, hero.Infection());
			// Subtracting 200 is clamped at 0, and the log reports the 96 actually lost.
			Assert.Contains("Your infection decreased by 96%", s.show());
			// Changes of 5 or less are not logged.
			hero.changeInfection(5);
			// Back in human form, 5 scaled by 0.85 gives 4.25, shown as 4%; a change this small
			// writes no log line.
			Assert.DoesNotContain("increased by 4%", s.show());
			Assert.Contains("InfectionText: 4%", s.show());
			Play.noErrors();
		}
	}
}
