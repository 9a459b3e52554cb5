/*
 * Abstract base for quest objectives. Create parses the description against the source mob and
 * keeps a reference to that mob. Subclasses supply completion, progress, submission and failure,
 * and IsFailed defaults to false. save writes the source reference and then the description. load
 * reads them back in that order, before any subclass fields.
 */
using UnityEngine;
using I2.Loc;
using System;

namespace QuestSystem
{
    public abstract class QuestObjective : MonoBehaviour
    {
        protected ObjRef sourceChar = new ObjRef();
        public string description;
        public LocalizedString localDescription;
        public virtual void Create(Mob sourceMob)
        {
            description = Dialogue.parse(sourceMob, localDescription);
            sourceChar.Set(sourceMob);
        }
        /// <summary>
        /// Quest.StartQuest calls this for each objective. It is empty by default.
        /// </summary>
        public virtual void StartObjective(Mob sourceMob)
        {
            
        }

        public abstract bool IsComplete
        {
            get;
        }
        public virtual bool IsFailed
        {
            get { return false; }
        }
        public abstract string CheckProgress();

        public abstract void Progress(int amount);
        public abstract void Submit(IRewardGiver target);
        public abstract void Fail();

        public virtual void save(ES2Writer writer)
        {
            sourceChar.save(writer);
            writer.Write(description);
        }
        public virtual void load(ES2Reader reader, bool questStarted)
        {
            sourceChar.load(reader);
            description = reader.Read<string>();
        }
    }
}
