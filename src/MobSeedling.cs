/*
 * Runs a plant mob that grows through timed stages and then turns into another mob. spriteNames
 * and growingStageTimes run in parallel by stage. Each action counts growingTicker down by one
 * tick, and when it reaches zero the next stage starts with that stage's time and sprite. When the
 * second-to-last stage runs out, Mature spawns the mob named by the last sprite entry and removes
 * the seedling. Setup or the inspector fills the arrays, and save and load keep the stage and
 * ticker.
 */
using UnityEngine;

public class MobSeedling : Mob
{
    public string[] spriteNames;
    public int[] growingStageTimes;

    protected int currentStage;
    protected int growingTicker;

    protected override void Start()
    {
        base.Start();
        if (growingStageTimes != null && growingStageTimes.Length > 0)
        {
            // Starts the countdown from the current stage's time, which is stage 0 for a new
            // seedling.
            growingTicker = growingStageTimes[currentStage];
            UpdateSprite();
        }
    }

    protected override void doAction()
    {
        base.doAction();

        if (growingTicker <= 0)
        {
            // Example with four times: stages go 0, 1, 2, and when stage 2 runs out the test 2 < 2
            // fails, so the seedling matures. The time at index 3 is never counted.
            if(currentStage < growingStageTimes.Length - 1 - 1) // 还有两个阶段
            {
                ++currentStage;
                growingTicker = growingStageTimes[currentStage];
                UpdateSprite();
            }
            else
            {
                Mature();
            }
        }
        else
        {
            // The stage change happens on the action after the ticker reaches zero or below, not
            // on the action that reaches it.
            growingTicker -= Design.TICK;
        }
    }

    public void Setup(string[] sprites, int[] times)
    {
        spriteNames = sprites;
        growingStageTimes = times;
        growingTicker = growingStageTimes != null && growingStageTimes.Length > 0 ? growingStageTimes[currentStage] : 0;
    }

    private void UpdateSprite()
    {
        var sprite = SpriteMgr.I.getSprite("Zombie/npc/" + spriteNames[currentStage]);
        charSpriteRenderer.sprite = sprite;
    }

    public void Mature()
    {
        // Indexes spriteNames by the length of growingStageTimes, so spriteNames needs at least
        // that many entries.
        world.createMob(spriteNames[growingStageTimes.Length - 1], pos, false); // last sprite name is which the seedling will turn to
        // The seedling is removed from the world before its GameObject is destroyed, so the new
        // mob stands alone in the cell.
        world.removeObjectByEvent(this);
        Destroy(gameObject);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        spriteNames = reader.ReadArray<string>();
        growingStageTimes = reader.ReadArray<int>();
        currentStage = reader.Read<int>();
        growingTicker = reader.Read<int>();
        // The sprite is redrawn from the loaded stage, since Start already ran with default
        // values.
        UpdateSprite();
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);
        writer.Write(spriteNames);
        writer.Write(growingStageTimes);
        writer.Write(currentStage);
        writer.Write(growingTicker);
    }
}
