/*
 * Equipment base type and the design data it is built from. initDesign keeps the EquipmentDesign
 * and parses its body-part string. Creating an item rolls its durability, which decreaseDurability
 * lowers on throws and when the owner is hit, destroying the item at zero. Equip and take-off go
 * through the owner and then raise events, which ArmorEffect subscribes to; durability changes
 * raise their own event. Durability is the only state this class saves.
 */
using System;
using UnityEngine;

//装备类设计
[System.Serializable]
public class EquipmentDesign : ItemDesign
{
    public string equippedSprite;
    public string bodyPart;
    public int durability;
}

[System.Serializable]
public class ItemDesign : ActorDesign
{
    public int cost;
    public int tire = -1; // not initialized
}

public class Equipment : Item
{
    public delegate void EquipmentEventHandler(Equipment e);
    public event EquipmentEventHandler OnDurabilityChanged;
    public delegate void OnEquipDelegate(Character src);
    public event OnEquipDelegate OnEquip;
    public delegate void OnTakeoffDelegate(Character src);
    public event OnTakeoffDelegate OnTakeoff;

    protected EquipmentDesign equipmentDesign;
    protected Character.BodyPart bodyPart;
    /// <summary>
    /// A float, so drop-rate multipliers can remove fractional points, while the design maximum
    /// stays an int.
    /// </summary>
    protected float durability = 100;
    public float Durability { get { return durability; } set { durability = value; } }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    public override bool Create(GameObject prefab)
    {
        if (base.Create(prefab))
        {
            // Attributes are rolled only when base creation succeeds.
            generateRandomAttributes();
            return true;
        }
        return false;
    }

    public override bool initDesign(ActorDesign design)
    {
        if (base.initDesign(design))
        {
            if (!(design is EquipmentDesign))
                return false;
            equipmentDesign = design as EquipmentDesign;
            // Enum.Parse throws if the string names no BodyPart member, so design data must match
            // the enum names exactly, including case.
            bodyPart = (Character.BodyPart)Enum.Parse(typeof(Character.BodyPart), equipmentDesign.bodyPart);
            return true;
        }
        return false;
    }

    public virtual void generateRandomAttributes()
    {
        // Integer division sets the floor: a design maximum of 100 rolls between 25 and 100.
        durability = RandomExt.IntRange(equipmentDesign.durability / 4, equipmentDesign.durability);
    }

    public void repair()
    {
        durability = this.equipmentDesign.durability;
    }

    public string getEquippedSpriteName()
    {
        return equipmentDesign.equippedSprite;
    }

    public Character.BodyPart getBodyPart()
    {
        return bodyPart;
    }

    public void OnOwnerDamage(BaseObject attacker, Damage dmg)
    {
        // Only hits with a known attacker wear the item, and gear in the Hand1 slot never loses
        // durability this way.
        if (attacker != null && bodyPart != Character.BodyPart.Hand1)
        {
            decreaseDurability(Design.DURABILITY_LOSS_DEFEND);
        }
    }

    protected override void onThrowComplete(Actor who, bool interact)
    {
        base.onThrowComplete(who, interact);
        // Each throw wears the item by the default one point.
        decreaseDurability();
    }

    public bool equipFromBag()
    {
        if (!owner || !owner.isAlive())
        {
            GLog.w(I2.Loc.ScriptLocalization.YouAreDead);
            Debug.Log("equipByOwner failed. owner not exist");
            return false;
        }

        // OnEquip is raised whether or not the change succeeded.
        var b = owner.changeEquipment(this);
        if (OnEquip != null)
            OnEquip(owner);
        return b;
    }

    public bool takeoff()
    {
        if (!owner)
        {
            GLog.w(I2.Loc.ScriptLocalization.YouAreDead);
            Debug.Log("takeoff failed, owner not exist");
            return false;
        }

        // Unlike equipFromBag, a dead owner does not block take-off, and OnTakeoff is raised
        // whatever the result.
        var b = owner.takeOffEquipment(this);
        if (OnTakeoff != null)
            OnTakeoff(owner);
        return b;
    }

    public override void DestroySelf()
    {
        if (owner)
        {
            // The item is detached from the owner's body first, so the owner does not keep wearing
            // it.
            owner.removeEquipmentFromBody(this);
        }
        base.DestroySelf();
    }

    public virtual bool decreaseDurability(float points = 1)
    {
        // An item already at zero or below is destroyed with no further loss.
        if (durability <= 0)
        {
            DestroySelf();
            return false;
        }
        if (this.owner != null)
        {
            // The owner's rate scales the loss. 1 point at rate 2 takes 2, so durability 1.5 drops
            // to -0.5 and the item breaks.
            points *= owner.getDurabilityDropRate(this);
        }
        durability -= points;
        if (OnDurabilityChanged != null)
            OnDurabilityChanged(this);
        if (durability <= 0)
        {
            var m= string.Format(I2.Loc.ScriptLocalization.WasBroken, Design.T(displayName));
            GLog.n(m);
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("item_break3");
            if (owner != null)
            {
                World.instance.effects.speak(owner.transform, m, true, 2);
            }
            DestroySelf();
            return false;
        }
        
        return true;
    }

    public float getDurabilityPercentage()
    {
        // A float divided by the int maximum, so 50 of 100 gives 0.5.
        return durability / equipmentDesign.durability;
    }
    /// <summary>
    /// 价格=价格*0.5f*%掉落度
    /// </summary>
    /// <returns></returns>
    public int getFixGold()
    {
        var rate = 1 - getDurabilityPercentage();
        // Half the cost, scaled by the missing fraction. Cost 200 at 25% durability gives
        // round(200 * 0.5 * 0.75) = 75, and an item at full durability costs 0.
        return Mathf.RoundToInt(equipmentDesign.cost * 0.5f * rate);
    }

    public void fix()
    {
        // Same as repair, but this also raises OnDurabilityChanged.
        durability = equipmentDesign.durability;
        if (OnDurabilityChanged != null)
            OnDurabilityChanged(this);
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);
        // load reads this float back after the base data, in the same order.
        writer.Write(durability);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        durability = reader.Read<float>();
    }
}
