/*
 * Base behaviour for an effect attached to an armor piece. In Awake it subscribes to the Armor's
 * equip and take-off events and collects its EquipEffectCondition children, whose descriptions
 * make up its text. Subclasses override the empty hooks to act on equip, take-off, attack, random
 * rolls and saving.
 */
using UnityEngine;

public class ArmorEffect : MonoBehaviour, IComponentSaver {

    protected EquipEffectCondition[] conditions;

    // Use this for initialization
    protected virtual void Awake () {
        // Requires an Armor on the same GameObject. Without one, this line throws before the
        // conditions are collected.
        var armor = GetComponent<Armor>();
        armor.OnEquip += OnEquip;
        armor.OnTakeoff += OnTakeoff;
        conditions = GetComponentsInChildren<EquipEffectCondition>();
    }
    protected virtual void Start()
    {

    }

    // Update is called once per frame
    protected virtual void Update () {
		
	}

    protected virtual bool MeetConditions()
    {
        // With no conditions, or an empty array, the effect applies. Otherwise a single failing
        // condition blocks it.
        if (conditions == null)
            return true;
        foreach (var c in conditions)
        {
            if (!c.MeetCondition()) return false;
        }
        return true;
    }

    protected virtual string FormatDescText(string txt)
    {
        // Wraps the text in a Unity rich-text color tag, so effect lines stand apart in the item
        // description.
        return "<color=#35fd2f>" + txt + "</color>";
    }

    protected virtual bool OnAttack(Character src, Character dest, Damage damage)
    {
        return true;
    }
    protected virtual void OnEquip(Character src)
    {

    }

    protected virtual void OnTakeoff(Character src)
    {
    }

    public virtual void GenerateRandomizeValue(float variationPercentage)
    {
    }

    public virtual string GetFullDesc()
    {
        var info = string.Empty;
        if (conditions != null)
            foreach (var c in conditions)
            {
                info += c.GetFullDesc();
            }
        return info;
    }

    public virtual void save(ES2Writer writer)
    {

    }

    public virtual void load(ES2Reader reader)
    {

    }
}
