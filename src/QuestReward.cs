/*
 * Base for quest rewards: Create prepares the reward from the source mob, Reward pays it out, and
 * save and load persist its state. The base bodies are empty.
 */
using UnityEngine;
using QuestSystem;

public abstract class QuestReward : MonoBehaviour
{
    public virtual void Create(Mob sourceMob)
    {

    }
    public abstract void Reward(IRewardGiver giver);

    public virtual void save(ES2Writer writer)
    {
    }
    public virtual void load(ES2Reader reader)
    {

    }

}
