/*
 * A quest owns lists of objectives and rewards and ties them to the character that gave it. Create
 * runs first: it assigns a fresh GUID, parses the description against the source mob and passes
 * that mob to every objective and reward. StartQuest then records the current level index, starts
 * each objective and raises OnStarted. Callers poll isCompleted and isFailed; CompleteQuest and
 * FailedQuest raise the matching events. save and load stream the quest's own fields, then each
 * objective and reward in list order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

namespace QuestSystem
{
    public class Quest : MonoBehaviour
    {
        public string designID;
        public string description;
        public LocalizedString localDescription;
        string questID;

        public int chainedQuestID;

        ObjRef sourceChar = new ObjRef();
        bool started;
        int startedOnLevelIndex;
        public delegate void QuestEventHandler(Quest quest);
        public event QuestEventHandler OnStarted;
        public event QuestEventHandler OnCompletion;
        public event QuestEventHandler OnFailed;
        public event QuestEventHandler OnUpdate;
        public List<QuestObjective> objectives = new List<QuestObjective>();
        public List<QuestReward> rewards = new List<QuestReward>();

        void Awake()
        {
        }
        public string QuestID
        {
            get
            {
                // This getter has a side effect: every read renames the GameObject to "Quest" plus
                // the ID.
                name = "Quest" + questID;
                return questID;
            }
        }
        public ObjRef SourceChar
        {
            get { return sourceChar; }
        }
        public bool Started
        {
            get { return started; }
        }
        public virtual void Create(Mob sourceMob)
        {
            // A new GUID on each Create gives quests from the same design distinct IDs. QuestLog
            // matches its entries by this ID.
            questID = Guid.NewGuid().ToString();
            description = Dialogue.parse(sourceMob, localDescription);
            sourceChar.Set(sourceMob);
            foreach (var o in objectives)
            {
                o.Create(sourceMob);
            }
            foreach(var r in rewards)
            {
                r.Create(sourceMob);
            }
        }

        public int StartedOnLevelIndex
        {
            get { return startedOnLevelIndex; }
        }
        public void StartQuest()
        {
            started = true;
            Character sourceCharacter = sourceChar.Ref();
            // QuestLog compares this index with the current level to hide quests started more than
            // one level away.
            startedOnLevelIndex = World.instance.LevelIndex;
            foreach (var qo in objectives)
            {
                qo.StartObjective(sourceCharacter as Mob);
            }
            if (OnStarted != null)
            {
                OnStarted(this);
            }
            sourceCharacter.onQuestStarted();
        }

        public void UpdateQuest()
        {
            if (OnUpdate != null)
            {
                OnUpdate(this);
            }
        }

        public void CompleteQuest()
        {
            if (OnCompletion != null)
            {
                OnCompletion(this);
            }
            sourceChar.Ref().onQuestComplete();
        }

        public void FailedQuest()
        {
            if (OnFailed != null)
            {
                OnFailed(this);
            }
            foreach(var o in objectives)
            {
                o.Fail();
            }
        }

        public bool isFailed()
        {
            Character source = sourceChar.Ref();
            // A source that is gone or dead fails the quest before any objective is checked.
            if (source == null || !source.isAlive())
                return true;
            foreach (var o in objectives)
            {
                if (o.IsFailed)
                    return true;
            }
            return false;
        }

        public bool isCompleted()
        {
            // With no objectives the loop never runs, so the quest counts as complete at once.
            foreach(var o in objectives)
            {
                if (!o.IsComplete)
                    return false;
            }
            return true;
        }

        public string checkFirstObjectiveProgress()
        {
            if (objectives.Count > 0)
            {
                return objectives[0].CheckProgress();
            }
            return string.Empty;
        }

        public void selfRemove(float delay)
        {
        }

        /// <summary>
        /// load reads in this exact order. The objectives and rewards lists must hold the same
        /// components in the same order on both sides, because nothing in the stream marks where
        /// each entry begins.
        /// </summary>
        public void save(ES2Writer writer)
        {
            writer.Write(description);
            writer.Write(questID);
            writer.Write(chainedQuestID);
            sourceChar.save(writer);
            writer.Write(started);
            writer.Write(startedOnLevelIndex);
            foreach(var o in objectives)
            {
                o.save(writer);
            }
            foreach(var r in rewards)
            {
                r.save(writer);
            }
        }

        public void load(ES2Reader reader)
        {
            description = reader.Read<string>();
            questID = reader.Read<string>();
            chainedQuestID = reader.Read<int>();
            sourceChar.load(reader);
            started = reader.Read<bool>();
            startedOnLevelIndex = reader.Read<int>();
            foreach (var o in objectives)
            {
                // Objectives receive the loaded started flag so they can redo start-time effects,
                // such as target highlighting.
                o.load(reader, started);
            }
            foreach (var r in rewards)
            {
                r.load(reader);
            }
        }
    }
}
