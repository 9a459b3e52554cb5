/*
 * An effect that, when the chance roll passes, creates an item in the struck character's cell and
 * scatters it around. The item is gold of a random tier, or a potion or weapon that
 * LevelItemGenerator picks for the current tier. The Random setting redraws among these with equal
 * weights.
 */
using UnityEngine;

public class WeaponEffectDropItem : WeaponEffect
{
	public enum WeaponEffectDropItemType {
		Gold, PowerupPotion, Weapon, Random 
	}

	[SerializeField]
	protected WeaponEffectDropItemType dropItemType;

	public WeaponEffectDropItem () {}

	override protected bool OnAttackApply(Character src, Character dest, Damage damage) {
        if (base.OnAttackApply(src, dest,damage)) {
            dropItem(dropItemType, dest.getPos());
            return true;
        }
        return false;
	}

    public override string getFullDesc() {
        // chance is shown as a whole percent, so 0.15 reads "15%".
        string desc = string.Format(I2.Loc.ScriptLocalization.EffectDropItemDesc,Mathf.Abs(chance).ToString("P0"));
        return base.getFullDesc() + FormatDescText(desc);
    }

    void dropItem(WeaponEffectDropItemType t, int cell) {
		switch (t) {
		case WeaponEffectDropItemType.Gold:
			dropGold(cell);
			break;
		case WeaponEffectDropItemType.PowerupPotion:
			dropPowerupPotion(cell);
			break;
		case WeaponEffectDropItemType.Weapon:
			dropWeapon(cell);
			break;
		case WeaponEffectDropItemType.Random:
			// Calls dropItem again with the type cast from RandomExt.chances over three equal
			// weights.
			dropItem((WeaponEffectDropItemType)(RandomExt.chances(new float[]{1,1,1})),cell);
			break;
		}
	}

	void dropGold(int cell) {
       
        // One item is created through the level, and the cast treats the "Gold" item as a Gold.
        Gold g = World.instance.getLevel().createItemInCell("Gold",cell,1) as Gold;
        // The amount is set before scattering. With no owner, the level-index formula of Gold is
        // used.
        g.setRandomAmountType();
        g.dropAround(cell,false,true);
	}

	void dropWeapon(int cell) {
        Item p = World.instance.getLevel().createItemInCell(LevelItemGenerator.dropWeapon(Design.CurrentTire()), cell, 1);
        p.dropAround(cell, false, true);
    }

	void dropPowerupPotion(int cell) {
        Item p = World.instance.getLevel().createItemInCell(LevelItemGenerator.dropPowerupPotion(Design.CurrentTire()), cell, 1);
        p.dropAround(cell, false, true);

    }

	public override void save (ES2Writer writer)
	{
		base.save (writer);
		// The drop type is written after chance, matching load.
		writer.Write (dropItemType);
	}

	public override void load (ES2Reader reader)
	{
		base.load (reader);
		dropItemType = reader.Read<WeaponEffectDropItemType>();
	}
}
