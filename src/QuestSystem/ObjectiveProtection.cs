/*
 * A protection objective that keeps the source mob's ECSID. Each read of IsComplete looks that
 * character up and asks whether it is alive and reports its protection as done. The ID is the only
 * state saved and loaded beyond the base fields.
 */
using UnityEngine;

namespace QuestSystem
{
    public class ObjectiveProtection : QuestObjective
    {
        public string targetMobID;

        public override void Create(Mob sourceMob)
        {
            base.Create(sourceMob);
            targetMobID = sourceMob.ECSID;
        }
        public override void StartObjective(Mob sourceMob)
        {
        }

        public override bool IsComplete
        {
            get
            {
                // The lookup repeats on every read. A missing or dead character counts as not
                // complete, not as failed, since IsFailed keeps the base value false.
                Character target = ObjRef.FindObj<Character>(targetMobID);
                if (target)
                {
                    if (target.isDead())
                        return false;
                    return target.isProtectionComplete();
                }
                return false;
            }
        }
        public override string CheckProgress()
        {
            return string.Empty;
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
            writer.Write(targetMobID);
        }

        public override void load(ES2Reader reader, bool questStarted)
        {
            base.load(reader, questStarted);
            targetMobID = reader.Read<string>();
        }

        public override void Fail()
        {

        }
    }
}
