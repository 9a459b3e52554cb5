/*
 * Edible interactable. Each bite deals 1 Eat damage to its Damageable, restores HP to an eating
 * character by the configured rate, raises an eating hero's infection, and then plays the eat
 * sound. Both rates are saved and loaded in the same order.
 */
using UnityEngine;

public class InteractableEatable : Interactable, IComponentSaver
{
    public Damageable damageable;
    
    [SerializeField]
    protected float hpRestoreRateWhenEat = 0.015f;

    [SerializeField]
    protected float infectionIncreaseRateWhenEat = 2.5f;

    public override void Interact(BaseObject src)
    {
        base.Interact(src);
        // The damageable field must be assigned, because every bite damages it.
        damageable.Damage(new Damage(1, false, Damage.DamageType.Eat));
        if (src is Character)
        {
            (src as Character).eatAddHP(hpRestoreRateWhenEat);
            // Only a Hero gains infection; other characters only regain HP.
            if (src is Hero)
            {
                (src as Hero).changeInfection(infectionIncreaseRateWhenEat);
            }
        }
        
        AudioManager.Instance.PlaySE("eat");
    }

	public override void save(ES2Writer writer)
	{
		base.save(writer);
		writer.Write<float>(hpRestoreRateWhenEat);
        writer.Write<float>(infectionIncreaseRateWhenEat);
    }
	
	public override void load(ES2Reader reader)
	{
		base.load(reader);
		hpRestoreRateWhenEat = reader.Read<float>();
        infectionIncreaseRateWhenEat = reader.Read<float>();
    }
}
