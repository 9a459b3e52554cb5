/*
 * Armor equipment. Its design adds stat fields to the equipment design. In Awake the component
 * gathers the ArmorEffect components beneath it, so random rolls and the description pass through
 * each effect. Durability is rolled by the base class and then shifted by the run's armor-duration
 * talent. When thrown at a merchant in the hero's camp it is sold for gold. When a character
 * throws it at a robot and it carries an ActivatorChip, it activates the robot.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ArmorDesign : EquipmentDesign
{
    public int HP;
    public int STR;
    public int ACC;
    public int CRI;
    public int AC;
    public int SPEED;
    public int ATK_SPD;
    public int INF_SPD;
}
public class Armor : Equipment
{
    private ArmorEffect[] armorEffects;

    protected override void Awake()
    {
        base.Awake();
        // The effects are gathered once here. generateRandomAttributes and getFullDesc both
        // iterate this array, so Awake must run before either of them.
        armorEffects = GetComponentsInChildren<ArmorEffect>();
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    public override bool initDesign(ActorDesign design)
    {
        if (base.initDesign(design))
        {
            // Base initialisation alone is not enough: any design that is not an ArmorDesign is
            // rejected.
            if (!(design is ArmorDesign))
                return false;
            return true;
        }
        return false;
    }
    public override void generateRandomAttributes()
    {
        base.generateRandomAttributes();
        foreach (ArmorEffect e in armorEffects) {
            e.GenerateRandomizeValue(0.3f);
        }
        // added is the talent's bonus to the design maximum. With maximum 100 and a modified value
        // of 120, added is 20, so a rolled 50 becomes 70. The clamp then keeps the result between
        // 1 and the design maximum, so a roll of 90 ends at 100, not 110.
        var added = Mathf.RoundToInt(SingletonPersistMonoBehaviour<GameRunData>.Instance.ModifyAttribute(TalentType.ArmorDuration, equipmentDesign.durability)) - equipmentDesign.durability;
        durability += added;
        durability = Mathf.Clamp(durability, 1, equipmentDesign.durability);
    }

    public override void onThrowTo(Actor who, Actor target)
    {
        base.onThrowTo(who, target);
        var activator = GetComponent<ActivatorChip>();
        if (target is MobMerchant && (target as Mob).Camp == world.getHero().Camp)//给商店老板购买
        {
            world.recycleItemToGold(target as Character, this, true);
        }
        else if (activator != null && target is MobRobot && who is Character)
        {
            (target as MobRobot).Activate(who as Character, activator, 1);
        }
    }

    public override string getFullDesc()
    {
        string info = string.Empty;
        foreach (var e in armorEffects)
        {
            info += e.GetFullDesc() + "\n";
        }
        info += Design.T("DURABILITY") + ":\t" + Mathf.RoundToInt(durability) + " / " + (design as ArmorDesign).durability + "\n";
        return info + base.getFullDesc();
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
    }
}
