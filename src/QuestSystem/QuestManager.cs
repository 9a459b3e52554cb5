using System.Collections.Generic;
using UnityEngine;

namespace QuestSystem
{
	/// <summary>
	/// Makes quests from the prefabs Resources "Quests/<designID>", tracks their progress, and saves
	/// them. A submitted quest is removed; so is every quest of a giver that dies.
	/// </summary>
	public class QuestManager : MonoBehaviour
	{
		public const string PrefabFolder = "Quests/";
		// The escort quest: its giver walks to Mob.questTargetPos once it is accepted.
		public const string ConvoyQuestID = "1007";

		List<Quest> quests = new List<Quest>();

		/// <summary>
		/// Null for "0", empty or unknown design ids.
		/// </summary>
		public Quest createQuest(Mob src, string questDesignId)
		{
			if (!ObjRef.IsIdValid(questDesignId))
			{
				return null;
			}
			Quest quest = instantiate(questDesignId);
			if (quest == null)
			{
				return null;
			}
			quest.Create(src);
			// The collection objective picks its item only in Create, after the texts were parsed.
			quest.description = Dialogue.parseQuest(quest, quest.description);
			foreach (QuestObjective o in quest.objectives)
			{
				o.description = Dialogue.parseQuest(quest, o.description);
			}
			quests.Add(quest);
			return quest;
		}

		public Quest findQuest(string questId)
		{
			foreach (Quest q in quests)
			{
				if (q.QuestID == questId)
				{
					return q;
				}
			}
			return null;
		}

		public void StartQuest(string questId)
		{
			Quest quest = findQuest(questId);
			if (quest == null || quest.Started)
			{
				return;
			}
			quest.StartQuest();
			Mob giver = quest.SourceChar.Ref() as Mob;
			if (giver != null && quest.designID == ConvoyQuestID && giver.questTargetPos >= 0)
			{
				giver.state = MobAiState.Convoy;
			}
			foreach (QuestObjective o in quest.objectives)
			{
				ObjectiveTargetKill kill = o as ObjectiveTargetKill;
				if (kill != null)
				{
					Character target = ObjRef.FindObj<Character>(kill.targetID);
					if (target != null)
					{
						World.instance.highlightChar(target);
					}
				}
			}
			QuestLog.updateAll();
			updateTip(giver);
		}

		/// <summary>
		/// Does nothing unless the quest is accepted and complete.
		/// </summary>
		public void submitQuest(Mob npc, string questId)
		{
			Quest quest = findQuest(questId);
			if (quest == null || !quest.Started || !quest.isCompleted())
			{
				return;
			}
			foreach (QuestObjective o in quest.objectives)
			{
				o.Submit(npc);
			}
			foreach (QuestReward r in quest.rewards)
			{
				r.Reward(npc);
			}
			quest.CompleteQuest();
			remove(quest);
			QuestLog.updateAll();
			updateTip(npc);
		}

		public bool isQuestStarted(string id)
		{
			Quest quest = findQuest(id);
			return quest != null && quest.Started;
		}

		public bool isQuestCompleted(string id)
		{
			Quest quest = findQuest(id);
			return quest != null && quest.isCompleted();
		}

		public List<Quest> getQuests()
		{
			return quests;
		}

		/// <summary>
		/// Counts the kill for kill-N objectives; the quests of m fail (shown red in the log) and go.
		/// </summary>
		public void onSourceMobKilled(Mob m)
		{
			List<Quest> failed = new List<Quest>();
			List<Quest> gone = new List<Quest>();
			foreach (Quest q in quests)
			{
				if (q.SourceChar.ID() == m.ECSID)
				{
					gone.Add(q);
					if (q.Started)
					{
						q.FailedQuest();
						failed.Add(q);
					}
				}
				else if (q.Started)
				{
					foreach (QuestObjective o in q.objectives)
					{
						ObjectiveEnemiesKill kill = o as ObjectiveEnemiesKill;
						if (kill != null && kill.EnemyTypeName == m.name)
						{
							kill.Progress(1);
						}
					}
				}
			}
			QuestLog.updateAll();
			updateTips();
			foreach (Quest q in failed)
			{
				QuestLog.failQuest(q.QuestID);
			}
			foreach (Quest q in gone)
			{
				remove(q);
			}
		}

		public void onCollectItem(string itemName, int amount)
		{
			bool found = false;
			foreach (Quest q in quests)
			{
				foreach (QuestObjective o in q.objectives)
				{
					ObjectiveCollection collection = o as ObjectiveCollection;
					if (q.Started && collection != null && collection.ItemTypeName == itemName)
					{
						collection.Progress(amount);
						found = true;
					}
				}
			}
			if (found)
			{
				QuestLog.updateAll();
				updateTips();
			}
		}

		public void onTargetPosReached()
		{
			foreach (Quest q in quests)
			{
				q.UpdateQuest();
			}
			QuestLog.updateAll();
			updateTips();
		}

		/// <summary>
		/// Quest.save leaves out the design id, so it is written first.
		/// </summary>
		public void save(ES2Writer writer)
		{
			writer.Write(quests.Count);
			foreach (Quest q in quests)
			{
				writer.Write(q.designID);
				q.save(writer);
			}
		}

		public void load(ES2Reader reader)
		{
			int count = reader.Read<int>();
			for (int i = 0; i < count; i++)
			{
				Quest quest = instantiate(reader.Read<string>());
				quest.load(reader);
				quests.Add(quest);
			}
			QuestLog.updateAll();
		}

		public void clearAll()
		{
			foreach (Quest q in quests)
			{
				Destroy(q.gameObject);
			}
			quests.Clear();
		}

		Quest instantiate(string designId)
		{
			GameObject prefab = Resources.Load(PrefabFolder + designId) as GameObject;
			if (prefab == null)
			{
				return null;
			}
			GameObject obj = Instantiate(prefab);
			obj.transform.SetParent(transform);
			Quest quest = obj.GetComponent<Quest>();
			quest.designID = designId;
			return quest;
		}

		void remove(Quest quest)
		{
			quests.Remove(quest);
			Destroy(quest.gameObject);
		}

		/// <summary>
		/// A giver shows its mark again once its quest is done.
		/// </summary>
		void updateTips()
		{
			foreach (Quest q in quests)
			{
				updateTip(q.SourceChar.Ref() as Mob);
			}
		}

		void updateTip(Mob m)
		{
			Hero hero = World.instance.getHero();
			if (m != null && m.getHUD() != null)
			{
				m.getHUD().updateTip(hero, m);
			}
		}
	}
}
