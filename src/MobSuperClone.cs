/*
 * Runs a clone that copies the hero's look with a sprite chosen by the hero's camp, always tinted
 * pale yellow, and reports a weaken rate of -0.3.
 */
using Evlarix;
using UnityEngine;

public class MobSuperClone : MobClone
{
    protected override void changeAppearance()
    {
        var hero = world.getHero();
        // Camps other than Human and Zombie keep the current sprite and get only the tint.
        if (hero.Camp == Camp.Human)
        {
            charSpriteRenderer.sprite = Resources.Load<Sprite>("Zombie/npc/hero_01");
        }
        else if (hero.Camp == Camp.Zombie)
        {
            charSpriteRenderer.sprite = Resources.Load<Sprite>("Zombie/npc/hero_03");
        }
        charSpriteRenderer.color = new Color(1, 1, 0.8f);
    }

    protected override float getWeakenRate()
    {
        return -0.3f;
    }
}
