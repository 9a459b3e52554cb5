/*
 * Tracks kills toward a target count taken from the source mob. Create reads the required number
 * and the kill target's name. Progress adds kills, capped at that number, and IsComplete compares
 * the two. save and load handle the base fields first, then the total, the current count and the
 * name, in that fixed order.
 */
using UnityEngine;

namespace QuestSystem
{
    public class ObjectiveEnemiesKill : QuestObjective
    {
        int totalAmount;
        int currentAmount;
        string enemyTypeName;

        public override void Create(Mob sourceMob)
        {
            base.Create(sourceMob);

            totalAmount = sourceMob.QuestEnemiesKillNum;
            enemyTypeName = sourceMob.QuestKillTarget.Ref().name;
        }

        public int CollectionAmount
        {
            get { return totalAmount; }
        }

        public int CurrentAmount
        {
            get { return currentAmount; }
        }

        public string EnemyTypeName
        {
            get { return enemyTypeName; }
        }

        public override bool IsComplete
        {
            get
            {
                return currentAmount >= totalAmount;
            }
        }

        public override void Fail()
        {

        }

        public override string CheckProgress()
        {
            // Example: 2 of 5 kills reads "[ 2/5 ]".
            return "[ " + currentAmount + "/" + totalAmount + " ]";
        }

        public void UpdateProgress()
        {

        }

        public override void Progress(int amount)
        {
            currentAmount += amount;
            // The cap keeps the count from passing the goal. With total 5 and current 4,
            // Progress(3) leaves 5, not 7.
            if (currentAmount > totalAmount)
                currentAmount = totalAmount;

            Debug.Log(currentAmount + "/" + totalAmount + " : " + description);
        }

        public override void Submit(IRewardGiver target)
        {

        }

        public override void save(ES2Writer writer)
        {
            base.save(writer);
            writer.Write(totalAmount);
            writer.Write(currentAmount);
            writer.Write(enemyTypeName);
        }

        public override void load(ES2Reader reader, bool questStarted)
        {
            base.load(reader, questStarted);
            // These reads must mirror save exactly, or every later field in the stream is misread.
            totalAmount = reader.Read<int>();
            currentAmount = reader.Read<int>();
            enemyTypeName = reader.Read<string>();
        }
    }
}
