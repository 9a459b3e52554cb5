/*
 * Keeps a fixed table of eight log entries and rebuilds it for the UI from the quest manager's
 * list. updateAll walks the quests from last to first and skips any that are not started or that
 * were started more than one level away. It fills each entry with a check-box prefix, the
 * description and the first objective's progress, colors completed ones and marks unused slots
 * with ID "0". failQuest colors a matching entry red. ObjectiveCollection counts items of a random
 * potion type in the hero's bag.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using QuestSystem;

public class QuestLog : MonoBehaviour
{
    public class QuestLogEntry
    {
        public string questId;
        public string log;
    }

    public enum TextStyle
    {
        Normal,
        Important,
        Highlight,
        Negetive,
        Warning,
        Positive,
    }

    /// <summary>
    /// The static constructor allocates this array once. The same eight entry objects are reused on
    /// every update and handed to the UI each time.
    /// </summary>
    static QuestLogEntry[] logs;
    static QuestLog()
    {
        logs = new QuestLogEntry[8];
        for (int i = 0; i < logs.Length; ++i)
        {
            logs[i] = new QuestLogEntry();
        }
    }

    public static void updateAll()
    {
        int index = 0;
        List<Quest> quests = World.instance.QuestMgr.getQuests();
        // Walking backwards shows the last quests in the list first. Once eight entries are
        // filled, the remaining quests are dropped.
        for (int i = quests.Count - 1; i >= 0; i--)
        {
            Quest quest = quests[i];
            if (!quest.Started)
                continue;

            // Example: a quest started on level 3 is skipped while on level 5 (gap 2) and shown on
            // level 4 (gap 1).
            if (Mathf.Abs(quest.StartedOnLevelIndex - World.instance.LevelIndex) > 1)
                continue;

            bool isComplete = quest.isCompleted();
            string prefix = isComplete ? "√  " : "口 ";
            string log = prefix + quest.description + " " + quest.checkFirstObjectiveProgress();
            if (isComplete)
                log = format(log, TextStyle.Positive);

            logs[index].questId = quest.QuestID;
            logs[index].log = log;
            index++;
            if (index >= logs.Length)
                break;
        }
        for (int i = index; i < logs.Length; ++i)
        {
            // Only the ID is reset here, so the old log text stays in the entry.
            logs[i].questId = "0";
        }
        World.instance.ui.updateQuestLogText(logs);
    }

    public static void failQuest(string id)
    {
        foreach(var log in logs)
        {
            // Only the first entry with this ID is colored and the UI refreshed. If no entry
            // matches, nothing happens.
            if (log.questId == id)
            {
                log.log = format(log.log, TextStyle.Negetive);
                World.instance.ui.updateQuestLogText(logs);
                break;
            }
        }
    }

    /// <summary>
    /// Wraps the text in rich-text color tags. Normal, and any value without a case, returns the
    /// text unchanged.
    /// </summary>
    public static string format(string text, TextStyle style)
    {
        switch (style)
        {
            case TextStyle.Important:
                return "<color=orange>" + text + "</color>";
            case TextStyle.Highlight:
                return "<color=magenta>" + text + "</color>";
            case TextStyle.Negetive:
                return "<color=red>" + text + "</color>";
            case TextStyle.Warning:
                return "<color=yellow>" + text + "</color>";
            case TextStyle.Positive:
                return "<color=lime>" + text + "</color>";
            default:
                return text;
        }
    }
}

namespace QuestSystem
{
    public class ObjectiveCollection : QuestObjective
    {
        int collectionAmount;
        string itemTypeName;

        public override void Create(Mob sourceMob)
        {
            base.Create(sourceMob);
            collectionAmount = RandomExt.IntRange(1, 3);
            itemTypeName = LevelItemGenerator.getRandomPotionTypeName(Design.CurrentTire());
        }

        public int CollectionAmount
        {
            get { return collectionAmount; }
        }

        public int CurrentAmount
        {
            get { return getCurrentAmount(); }
        }

        public string ItemTypeName
        {
            get { return itemTypeName; }
        }

        public override bool IsComplete
        {
            get
            {
                // Progress is read live from the hero's bag, so using or dropping items lowers it
                // again. Progress only logs and stores nothing.
                return getCurrentAmount() >= collectionAmount;
            }
        }
        public override string CheckProgress()
        {
            return "[ " + getCurrentAmount() + "/" + collectionAmount + " ]";
        }

        public override void Progress(int amount)
        {
            Debug.Log(getCurrentAmount() + "/" + collectionAmount + " : " + description);
        }

        int getCurrentAmount()
        {
            // Counts the Amount of the item that findItemInBag returns, or 0 when it returns null.
            Item item = World.instance.getHero().findItemInBag(itemTypeName);
            int amount = 0;
            if (item != null)
                amount = item.Amount;
            return amount;
        }

        public override void Submit(IRewardGiver target)
        {
            // Moves exactly collectionAmount items from the hero to the giver, which is cast to
            // Character.
            World.instance.giveItem(World.instance.getHero(), target as Character, itemTypeName, collectionAmount);
        }

        public override void save(ES2Writer writer)
        {
            base.save(writer);
            writer.Write(collectionAmount);
            writer.Write(itemTypeName);
        }

        public override void load(ES2Reader reader, bool questStarted)
        {
            base.load(reader, questStarted);
            collectionAmount = reader.Read<int>();
            itemTypeName = reader.Read<string>();
        }

        public override void Fail()
        {

        }
    }
}
