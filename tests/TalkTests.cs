/*
 * Tests NPC dialogues and quests: an NPC is spawned beside the hero with a dialogue design, then
 * the tests tap it, click choices and read the dialogue and quest log from show(). The quest kinds
 * covered are collecting items, killing one target, killing several of a kind and escorting to a
 * cell. Other tests cover an event's failure branch, a dialogue link that swaps the NPC's
 * dialogue, and the text shown when a kill target died before the talk. Each scenario starts from
 * newGame(5).
 */
using Host;
using QuestSystem;
using Xunit;

namespace Game.Tests
{
	public class TalkTests
	{
		// Base room: the hero starts at (3,4); the NPC stands at (5,4).
		static Mob npc(Session s, int dialogueId, System.Action<Mob> setup = null)
		{
			s.execute("wait 4");
			Mob m = s.world.createMob("Man", 5, 4);
			// setup runs before assignDialogue, so a kill target or destination set on the giver
			// is already there when the dialogue is assigned.
			if (setup != null)
			{
				setup(m);
			}
			Assert.True(m.assignDialogue(dialogueId));
			return m;
		}

		static string tap(Session s, Character c)
		{
			// cell2Point turns the character's cell into the x and y that a tap command takes.
			RogueLevel.Vector2INT p = s.world.getLevel().cell2Point(c.getPos());
			return s.execute("tap " + p.x + " " + p.y);
		}

		static string talk(Session s, Mob m)
		{
			tap(s, m);
			// The tap must leave the dialogue panel open.
			Assert.True(DialoguePanel.Instance().panel.activeInHierarchy);
			return s.show();
		}

		static void assertClosed()
		{
			Assert.False(DialoguePanel.Instance().panel.activeInHierarchy);
			// A closed dialogue must leave no click block behind.
			Assert.Equal(0, UI.ClickBlockCount);
		}

		[Fact]
		public void talkAcceptCollectAndSubmit()
		{
			Session s = Play.newGame(5);
			Mob m = npc(s, 1003);
			string shown = talk(s, m);
			// The quest exists once the dialogue opens; accepting it is what sets Started.
			Quest quest = s.world.QuestMgr.getQuests()[0];
			ObjectiveCollection goal = (ObjectiveCollection)quest.objectives[0];
			string wanted = goal.CollectionAmount + " " + goal.ItemTypeName;
			Assert.Contains("SpeakerText: " + m.displayName, shown);
			Assert.Contains("DialogueText: I feel sick. Could you bring me " + wanted + "?", shown);
			Assert.Contains("Choice1: I will find them.", shown);
			Assert.Contains("Choice2: Sorry, no.", shown);

			s.execute("click Choice1");
			Assert.True(quest.Started);
			shown = s.show();
			Assert.Contains("DialogueText: Thank you! Please hurry.", shown);
			Assert.Contains("QuestLogText: 口 Bring " + wanted + " to " + m.displayName + " [ 0/" + goal.CollectionAmount + " ]", shown);
			s.execute("click Choice1");
			assertClosed();

			// The wanted items are dropped at (3,5) in the exact amount and picked up with one
			// tap, which ticks the log.
			s.world.createItemInCell(goal.ItemTypeName, s.world.getLevel().point2Cell(3, 5), goal.CollectionAmount);
			s.execute("tap 3 5");
			Assert.Contains("QuestLogText: √  Bring " + wanted, s.show());

			int gold = s.hero.Gold;
			Assert.Contains("DialogueText: You found them! Here, take this.", talk(s, m));
			string log = s.execute("click Choice1");
			// RewardGoldByDepth 10 + 5 x depth 0; the potions go to the NPC.
			Assert.Equal(gold + 10, s.hero.Gold);
			Assert.Contains("You received 10 gold.", log);
			// The collected items leave the hero's bag, the quest is removed, and the NPC cannot
			// be talked to again.
			Assert.Null(s.hero.findItemInBag(goal.ItemTypeName));
			Assert.Empty(s.world.QuestMgr.getQuests());
			Assert.DoesNotContain("QuestLogText", s.show());
			assertClosed();
			Assert.False(m.canInteract());
			Play.noErrors();
		}

		[Fact]
		public void aFailingEventGoesToItsFailedNode()
		{
			Session s = Play.newGame(5);
			Mob m = npc(s, 1008);
			Assert.Contains("Choice2: Come with me. (40 gold)", talk(s, m));
			// HireMe fails without the price: node 3 instead of "next" 2.
			s.execute("click Choice2");
			Assert.Contains("DialogueText: You cannot pay me. I will wait here.", s.show());
			// The hire did not take effect: the NPC is not a pet.
			Assert.NotEqual(MobAiState.Pet, m.state);
			s.execute("click Choice1");
			assertClosed();
			Play.noErrors();
		}

		[Fact]
		public void linkToDialogueReplacesTheNpcsDialogue()
		{
			Session s = Play.newGame(5);
			Mob m = npc(s, 1004);
			string first = m.DialogueID;
			talk(s, m);
			s.execute("click Choice3");
			Assert.Contains("DialogueText: Fine. Take this, then leave me alone.", s.show());
			Assert.True(DialoguePanel.Instance().panel.activeInHierarchy);
			// The panel stays open on the linked dialogue and still holds one click block.
			Assert.Equal(1, UI.ClickBlockCount);
			// The old dialogue is gone from DialogueMgr, and the NPC now carries one of design
			// 2001.
			Assert.Null(s.world.DialogueMgr.findDialogue(first));
			Assert.Equal(2001, s.world.DialogueMgr.findDialogue(m.DialogueID).DesignID);

			string log = s.execute("click Choice1");
			Assert.Contains(m.displayName + " gave 1 Antiserum to You.", log);
			assertClosed();
			Assert.False(m.canInteract());
			Play.noErrors();
		}

		// Accepts the quest, does it, and returns the gold the submission paid.
		static int submit(Session s, Mob m, System.Action doIt)
		{
			talk(s, m);
			s.execute("click Choice1");
			s.execute("click Choice1");
			doIt();
			Assert.Contains("QuestLogText: √", s.show());
			int gold = s.hero.Gold;
			talk(s, m);
			s.execute("click Choice1");
			assertClosed();
			Assert.Empty(s.world.QuestMgr.getQuests());
			Play.noErrors();
			// The difference between the gold after and before the submission is the reward alone.
			return s.hero.Gold - gold;
		}

		static void kill(Session s, Mob target)
		{
			// 1000 attack damage, credited to the hero as the attacker.
			target.damage(new Damage(1000, false, Damage.DamageType.Attack), s.hero);
		}

		[Fact]
		public void eachRewardKind()
		{
			// Kill the target: its MobDesign Bounty (Zombie 20).
			Session s = Play.newGame(5);
			Mob target = null;
			Mob m = npc(s, 1005, giver =>
			{
				target = s.world.createMob("Zombie", 6, 2);
				target.state = MobAiState.Passive;
				giver.setKillTarget(target);
			});
			Assert.Equal(20, submit(s, m, () => kill(s, target)));

			// Kill N of a kind: the kind's gold x 2 x N (Zombie 5 x 2 x 3); kills before accepting do not count.
			s = Play.newGame(5);
			Mob[] zombies = new Mob[4];
			m = npc(s, 1006, giver =>
			{
				for (int i = 0; i < zombies.Length; i++)
				{
					zombies[i] = s.world.createMob("Zombie", 2 + i, 3);
					zombies[i].state = MobAiState.Passive;
				}
				giver.setKillTarget(zombies[0]);
				giver.QuestEnemiesKillNum = 3;
			});
			// zombies[3] dies before the quest is accepted, so the three kills made inside doIt
			// are the ones counted.
			kill(s, zombies[3]);
			Assert.Equal(30, submit(s, m, () =>
			{
				kill(s, zombies[0]);
				kill(s, zombies[1]);
				Assert.Contains("QuestLogText: 口 Kill 3 of Zombie for " + m.displayName + " [ 2/3 ]", s.show());
				kill(s, zombies[2]);
			}));

			// Escort: done once the NPC reports the target cell; 20 + 10 x depth 0 gold and an Antiserum.
			s = Play.newGame(5);
			int dest = s.world.getLevel().point2Cell(2, 3);
			m = npc(s, 1007, giver => giver.questTargetPos = dest);
			Assert.Equal(20, submit(s, m, () =>
			{
				Assert.Equal(MobAiState.Convoy, m.state);
				// The hero steps between (5,5) and (6,5) to pass turns, for at most 40 taps, until
				// the NPC leaves the Convoy state.
				for (int i = 0; i < 40 && m.state == MobAiState.Convoy; i++)
				{
					s.execute(i % 2 == 0 ? "tap 5 5" : "tap 6 5");
				}
			}));
			Assert.Contains(m.displayName + " gave 1 Antiserum to You.", s.show());
		}

		[Fact]
		public void aKillTargetThatDiedFirstIsStillNamed()
		{
			// Both kill-quest designs run against a target that dies before the hero talks to the
			// giver.
			foreach (int design in new[] { 1005, 1006 })
			{
				Session s = Play.newGame(5);
				Mob target = null;
				Mob m = npc(s, design, giver =>
				{
					target = s.world.createMob("Zombie", 6, 2);
					giver.setKillTarget(target);
				});
				string name = target.displayName;
				kill(s, target);
				tap(s, m);
				// Design 1005 names the dead target; 1006 names its kind.
				Assert.Contains(design == 1005 ? "DialogueText: " + name + " took everything I had." : "DialogueText: There are too many of Zombie around.", s.show());
				Play.noErrors();
			}
		}
	}
}
