/*
 * Runs a boss whose first death is a pause: it releases its cell, taunts and waits timeToReborn.
 * On its next doAction it summons one randomly chosen aspect boss and then removes itself through
 * the base death. A die call during the pause also ends it through base.die. The Nightmare aspect
 * appears at roomCenter, recorded when the hero is first seen; Gemini is two linked twins, and
 * Razer appears on the boss's own cell.
 */
using I2.Loc;
using UnityEngine;

public class MobPresident : MobBoss
{
    public const int timeToReborn = 5000;

    private bool isInRebornState;
    private int roomCenter;

    protected override void OnFirstTimeSeeHero()
    {
        base.OnFirstTimeSeeHero();
        SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("boss president");
        // Stays at its default of 0 until this runs.
        this.roomCenter = this.pos;
    }

    protected override void doAction()
    {
        if (!this.isInRebornState)
        {
            base.doAction();
        }
        else
        {
            // Cleared before the aspect is summoned; each of the three names is equally likely.
            this.isInRebornState = false;
            var aspectNames = new[]
            {
                "Aspect of Gemini",
                "Aspect of Razer",
                "Aspect of Nightmare"
            };
            var r = aspectNames[RandomExt.Int(aspectNames.Length)];

            if (r == "Aspect of Gemini")
            {
                // Each twin gets its own empty cell around the boss and is linked to the other by
                // ECSID, which their die and resurrect logic relies on.
                var melee = this.world.createMob("Aspect of Gemini-M", this.world.getLevel().findEmptyCellAround(this.pos)) as MobPresidentGeminiMelee;
                var ranged = this.world.createMob("Aspect of Gemini-R", this.world.getLevel().findEmptyCellAround(this.pos)) as MobPresidentGeminiRanged;

                melee.displayName = "Aspect of Immortal";
                melee.setMyTwin(ranged);

                ranged.displayName = "Aspect of Mortal";
                ranged.setMyTwin(melee);
            }
            else if (r == "Aspect of Nightmare")
            {
                this.world.createMob(r, this.roomCenter);
            }
            else
            {
                this.world.createMob(r, this.pos);
            }

            this.reborn();
            this.endMyTurn();
            GLog.i(string.Format(ScriptLocalization.MobReborn, Design.T(displayName)));
        }
    }

    private void reborn()
    {
        // Removes the president through the base death with no killer, leaving the summoned aspect
        // to carry on the fight.
        this.reallyDie(null);

        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("zombie_rebirth1");
    }

    public override void die(BaseObject killer)
    {
        if (!this.isInRebornState)
        {
            this.isInRebornState = true;
            this.world.createBlood(this.transform, this.bioType);
            spendTime(timeToReborn);
            endMyTurn();

            this.world.objectReleaseCell(this);
            this.world.effects.speak(this.transform,ScriptLocalization.WeAreNotDoneYet);
            
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("mob_die2");
            this.realBossSlantEffect();
        }
        else
        {
            this.reallyDie(killer);
        }
    }

    private void reallyDie(BaseObject killer)
    {
        base.die(killer);
    }
    
    /// <summary>
    /// Empty, so virtual calls skip the slant effect; die plays it on the first death through
    /// realBossSlantEffect.
    /// </summary>
    protected override void basicBossSlantEffect()
    {
        
    }

    private void realBossSlantEffect()
    {
        base.basicBossSlantEffect();
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);

        writer.Write(this.isInRebornState);
        writer.Write(this.roomCenter);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        this.isInRebornState = reader.Read<bool>();
        this.roomCenter = reader.Read<int>();
    }
}
