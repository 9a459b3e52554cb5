using Host;
using Xunit;

namespace Game.Tests
{
	public class AlliesTests
	{
		// Base room: the hero starts at (3,4); the door is at (8,4), the hall runs from x 9 to 12.
		static Session start(int seed)
		{
			Session s = Play.newGame(seed);
			s.execute("wait 4");
			return s;
		}

		static int cell(Session s, int x, int y)
		{
			return s.world.getLevel().point2Cell(x, y);
		}

		static Mob mobAt(Session s, int x, int y)
		{
			return s.world.findActor(cell(s, x, y)) as Mob;
		}

		static void throwSlot1(Session s, string at)
		{
			s.execute("click BagButton");
			s.execute("click Slot1");
			s.execute("click Button2");
			s.execute("tap " + at);
		}

		// The hero rests (a tap on his own cell) until done() or n turns; returns the log.
		static string rest(Session s, int n, System.Func<bool> done = null)
		{
			RogueLevel.Vector2INT p = s.world.getLevel().cell2Point(s.hero.getPos());
			string log = string.Empty;
			for (int i = 0; i < n && (done == null || !done()); i++)
			{
				log += s.execute("tap " + p.x + " " + p.y);
			}
			return log;
		}

		[Fact]
		public void aHiredNpcFollowsTheHeroIntoTheHallAndFightsForHim()
		{
			Session s = start(5);
			Mob man = s.world.createMob("Man", 5, 4);
			Assert.True(man.assignDialogue(1008));
			s.hero.addGold(50, false);
			Assert.False(man.getHUD().hpBarRoot.activeInHierarchy);
			s.execute("tap 5 4");
			s.execute("click Choice2");
			Assert.Contains("DialogueText: Thank you. Lead the way.", s.show());
			s.execute("click Choice1");
			Assert.Equal(10, s.hero.Gold);
			Assert.Equal(MobAiState.Pet, man.state);
			Assert.True(man.isAllyOfHero());
			Assert.True(man.getHUD().hpBarRoot.activeInHierarchy);

			foreach (string step in new[] { "tap 7 4", "tap 9 4", "tap 11 4" })
			{
				s.execute(step);
			}
			Assert.Equal(cell(s, 10, 4), man.getPos());

			// The zombie goes for the hero; the hireling strikes it for half its attack (3).
			Mob zombie = s.world.createMob("Zombie", 12, 3);
			string log = rest(s, 20, () => zombie == null);
			Assert.True(zombie == null);
			Assert.Contains(man.displayName + " attacked Zombie (2)", log);
			Assert.DoesNotContain(man.displayName + " attacked Zombie (3)", log);
			// And takes double damage.
			int hp = man.HP;
			man.damage(new Damage(2, false, Damage.DamageType.Attack), null);
			Assert.Equal(hp - 4, man.HP);

			// Back into the base room, it follows again.
			s.execute("tap 6 4");
			rest(s, 2);
			Assert.Equal(MobAiState.Pet, man.state);
			Assert.Equal(1, s.world.getLevel().distance(s.hero.getPos(), man.getPos()));
			Play.noErrors();
		}

		[Fact]
		public void aThrownTurretBecomesAnAllyThatShootsOrBuffs()
		{
			// γ shoots: it stays where it lands, keeps watch and fires at what comes into range.
			Session s = start(5);
			s.world.createItemInCharBag("Turret γ", s.hero);
			throwSlot1(s, "5 4");
			Assert.Empty(s.hero.getBagItems());
			MobTurret turret = mobAt(s, 5, 4) as MobTurret;
			Assert.True(turret.isAllyOfHero());
			Assert.Equal(s.hero.Camp, turret.Camp);
			rest(s, 3);
			Mob zombie = s.world.createMob("Zombie", 7, 2);
			string log = rest(s, 10, () => zombie == null);
			Assert.True(zombie == null);
			Assert.Contains("Turret γ attacked Zombie", log);
			Assert.Equal(cell(s, 5, 4), turret.getPos());

			// α lifts its master's attack and speed; β slows and weakens the foes around it.
			s = start(5);
			zombie = s.world.createMob("Zombie", 7, 2);
			zombie.state = MobAiState.Passive;
			s.world.createItemInCharBag("Turret α", s.hero);
			throwSlot1(s, "4 3");
			s.world.createItemInCharBag("Turret β", s.hero);
			throwSlot1(s, "5 3");
			rest(s, 1);
			Assert.Equal(0.2f, ((BuffAttack)s.hero.findBuff(Buff.BuffType.Attack)).deltaAttackRate);
			Assert.Equal(0.7f, ((BuffSpeed)s.hero.findBuff(Buff.BuffType.Speed)).deltaSpeedRate);
			Assert.Equal(-0.5f, ((BuffSpeed)zombie.findBuff(Buff.BuffType.Speed)).deltaSpeedRate);
			Assert.Equal(-2, ((BuffAC)zombie.findBuff(Buff.BuffType.AC)).deltaAC);
			Play.noErrors();
		}

		[Fact]
		public void aChipThrownAtARobotMakesItFightForTheHeroUntilTheStairs()
		{
			Session s = start(3);
			MobRobot robot = (MobRobot)s.world.createMob("Robot", 5, 4);
			Armor chip = (Armor)s.world.createItemInCharBag("Alpha Chip", s.hero);
			float charge = chip.Durability;
			throwSlot1(s, "5 4");
			Assert.True(robot.isAllyOfHero());
			Assert.Equal(s.hero.Camp, robot.Camp);
			Assert.EndsWith("-GO", robot.displayName);
			// The chip is the robot's battery: 60 for the start, 1 for the landing.
			Assert.Contains(chip, robot.getBagItems());
			Assert.Equal(charge - 61, chip.Durability);

			Mob zombie = s.world.createMob("Zombie", 7, 2);
			string log = rest(s, 6, () => zombie.HP < zombie.MaxHP);
			Assert.Contains(robot.displayName + " attacked Zombie (", log);
			Assert.True(zombie.HP < zombie.MaxHP);

			// Taking the stairs switches robots off and drops their chips; other allies stay.
			Mob man = s.world.createMob("Man", 2, 2);
			man.pet(s.hero);
			s.world.deactiveAllAllies();
			Assert.False(robot.isAllyOfHero());
			Assert.Equal(Camp.NeutralFriendly, robot.Camp);
			Assert.Equal(MobAiState.Passive, robot.state);
			Assert.Empty(robot.getBagItems());
			Assert.Equal(1, s.world.getLevel().distance(robot.getPos(), chip.getPos()));
			Assert.True(man.isAllyOfHero());
			Play.noErrors();
		}

		[Fact]
		public void aScarecrowDrawsAMobAndFallsAfterTwentyTurns()
		{
			Session s = start(1);
			Mob zombie = s.world.createMob("Zombie", 7, 5);
			zombie.state = MobAiState.Sleeping;
			s.world.createItemInCharBag("Scarecrow", s.hero);
			throwSlot1(s, "5 4");
			Mob decoy = mobAt(s, 5, 4);
			Assert.IsType<MobDeadbody>(decoy);
			Assert.Equal(MobAiState.Attracting, zombie.state);
			string log = rest(s, 4);
			Assert.Contains("Zombie attacked Scarecrow", log);
			Assert.DoesNotContain("Zombie attacked You", log);
			Assert.Equal(s.hero.MaxHP, s.hero.HP);

			// Left alone it lasts 20 turns of its own.
			s = start(1);
			s.world.createItemInCharBag("Scarecrow", s.hero);
			throwSlot1(s, "5 4");
			decoy = mobAt(s, 5, 4);
			rest(s, 19);
			Assert.True(decoy != null);
			rest(s, 2);
			Assert.True(decoy == null);
			Play.noErrors();
		}

		[Fact]
		public void aHumanTheHeroInfectedRisesAsHisThrall()
		{
			Session s = start(1);
			s.hero.changeInfection(100);
			s.execute("wait 1");
			// Bloodlust in zombie form: the hero's hits infect humans.
			s.execute("click SkillButton");
			Mob man = s.world.createMob("Man", 4, 4);
			man.state = MobAiState.Passive;
			for (int i = 0; i < 10 && man != null; i++)
			{
				s.execute("tap 4 4");
			}
			Assert.True(man == null);
			Mob thrall = mobAt(s, 4, 4);
			Assert.Equal("Zombie", thrall.name);
			Assert.Same(s.hero, thrall.Master.Ref());
			Assert.Equal(MobAiState.Pet, thrall.state);
			Assert.Equal(2, thrall.HP);
			Play.noErrors();
		}

		[Fact]
		public void anAlphaTurretWithNoMasterTakesItsTurns()
		{
			Session s = start(1);
			Mob turret = s.world.createMob("Turret α", 5, 4);
			rest(s, 2);
			Assert.True(turret != null);
			Play.noErrors();
		}
	}
}
