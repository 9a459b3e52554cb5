/*
 * A kill objective that records the source mob's kill target by ID and display name. It counts as
 * complete once that target can no longer be found or is dead. On load it reads the name only from
 * save data of version 6 or later, and it highlights the live target again when the quest has
 * already started.
 */
using System;
using UnityEngine;

namespace QuestSystem
{
    public class ObjectiveTargetKill : QuestObjective
    {
        public string targetID;
        public string targetName;

        public override void Create(Mob sourceMob)
        {
            base.Create(sourceMob);
            targetID = sourceMob.QuestKillTarget.ID();
            targetName = sourceMob.QuestKillTarget.Ref().displayName;
        }

        public override bool IsComplete
        {
            get
            {
                Character target = ObjRef.FindObj<Character>(targetID);
                // A target that is gone from the world counts as killed, the same as a dead one.
                return (target == null || target.isDead());
            }
        }

        public override void Fail()
        {

        }

        public override string CheckProgress()
        {
            return  string.Empty;
        }

        public override void Progress(int amount)
        {
            if (amount > 0)
            {

            }
        }

        public override void Submit(IRewardGiver target)
        {

        }

        public override void save(ES2Writer writer)
        {
            base.save(writer);
            writer.Write(targetID);
            writer.Write(targetName);
        }

        public override void load(ES2Reader reader, bool questStarted)
        {
            base.load(reader, questStarted);
            targetID = reader.Read<string>();
            // Older saves do not hold the name, so reading it anyway would shift every later field
            // in the stream. In that case targetName is left as it was.
            if (GameRunData.LoadingDataVer >= 6)
            {
                targetName = reader.Read<string>();
            }
            // The highlight is set here because it is not stored in the save data, so a started
            // quest must restore it on load.
            if (questStarted)
            {
                Character target = ObjRef.FindObj<Character>(targetID);
                if (target != null)
                {
                    World.instance.highlightChar(target);
                }
            }
        }
    }
}
