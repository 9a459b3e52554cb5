/*
 * Hero statistics screen with five equipment slots and a bar plus text for each attribute. Equip
 * and take-off events are routed to the slot matching a Character body part, and updateStatistics
 * refreshes every bar and label from a Hero. Text colour marks random attributes rolled high
 * (green) or low (red), while armour class colour comes from the hero's traits instead. The slot
 * buttons can be switched on or off together.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class HeroStaticsUI : MonoBehaviour
{
    public ItemSlot hand1Slot;
    public ItemSlot hand2Slot;
    public ItemSlot bodySlot;
    public ItemSlot ring1Slot;
    public ItemSlot ring2Slot;

    public Text strText,accText,criText,acText,speedText,hpText,expText,levelText, traitsText;
    public ValueBar strBar,accBar,criBar,acBar,speedBar,hpBar,expBar;

    void Start()
    {
        
    }

    void Update()
    {
    
    }

    public void onPutOnEquipment(Equipment equipment, Character.BodyPart bodyPart)
    {
        ItemSlot slot = findSlot(bodyPart);
        slot.putEquipedEquipment(equipment);
    }

    /// <summary>
    /// Returns quietly when findSlot finds no slot for the body part.
    /// </summary>
    public void onTakeOffEquipment(Character.BodyPart bodyPart)
    {
        ItemSlot slot = findSlot(bodyPart);
        if (slot == null)
        {
            return;
        }
        slot.clearEquipedEquipment();
    }

    /// <summary>
    /// Maps the five wearable body parts to their slots; any other BodyPart value falls through the
    /// switch and yields null.
    /// </summary>
    ItemSlot findSlot(Character.BodyPart bodyPart)
    {
        ItemSlot slot = null;
        switch (bodyPart)
        {
            case Character.BodyPart.Hand1:
                slot = hand1Slot;
                break;
            case Character.BodyPart.Hand2:
                slot = hand2Slot;
                break;
            case Character.BodyPart.Body:
                slot = bodySlot;
                break;
            case Character.BodyPart.Finger1:
                slot = ring1Slot;
                break;
            case Character.BodyPart.Finger2:
                slot = ring2Slot;
                break;
        }
        return slot;
    }

    public void updateStatistics(Hero hero)
    {
        strBar.updateBar(hero.getMight(), Design.MaxAttribute, Color.white);
        strText.text = string.Empty + hero.getMight();
        strText.color = getAttributeTextColor(hero, Hero.RandomAttribute.MIGHT);

        
        accBar.updateBar(hero.getAccuracy(), Design.MaxAttribute, Color.white);
        accText.text = string.Empty + hero.getAccuracy();
        accText.color = getAttributeTextColor(hero, Hero.RandomAttribute.ACCURACY);

        criBar.updateBar(hero.getCritical(), Design.MaxAttribute, Color.white);
        criText.text = string.Empty + hero.getCritical();
        criText.color = getAttributeTextColor(hero, Hero.RandomAttribute.CRITICAL);

        // moveSpeed is a multiplier shown as a percent: 1.25 fills 125 of Design.MaxHeroSpeed and
        // prints "125%".
        speedBar.updateBar(100f*hero.moveSpeed(), Design.MaxHeroSpeed, Color.white);
        speedText.text = Mathf.RoundToInt(100f*hero.moveSpeed()) + "%";
        speedText.color = getAttributeTextColor(hero, Hero.RandomAttribute.SPEED);
         
        acBar.updateBar(hero.getArmorClass(), Design.MaxHeroAC, Color.white);
        acText.text = string.Empty + hero.getArmorClass();
        var acTextColor = Color.white;
        // Armour class colour is decided by a strong or weak trait, not by the random-attribute
        // rate used for the other stats.
        if(hero.isStrongStrait(Hero.Traits.AC)){
            acTextColor = Color.green;
        }else if(hero.isWeekStrait(Hero.Traits.AC)){
            acTextColor = Color.red;
        }
        acText.color = acTextColor;

        hpBar.updateBar(hero.HP, hero.MaxHP, Color.white);
        hpText.text = hero.HP + " / " + hero.MaxHP;
        hpText.color = getAttributeTextColor(hero, Hero.RandomAttribute.HP);

        // Experience fills against getExpToNextLevel, and no colour is set for the exp or level
        // text.
        expBar.updateBar(hero.getExp(), hero.getExpToNextLevel(), Color.white);
        expText.text = hero.getExp() + " / " + hero.getExpToNextLevel();
      
        levelText.text = Design.T("LEVEL")+" "+ hero.getLevel();
        traitsText.text = hero.getTraitsDesc();
    }

    /// <summary>
    /// Indexes the hero's random-attribute rate array by the enum's integer value. A null array or
    /// an index past its end gives white, HIGH gives green, LOW gives red, and any other rate gives
    /// white; for example, an enum value of 5 with a 4-element array returns white.
    /// </summary>
    Color getAttributeTextColor(Hero hero, Hero.RandomAttribute attri){
        var attr = hero.getRandomAttributesRate();
        if(attr==null || (int)attri >= attr.Length){
            return Color.white;
        }

        switch (hero.getRandomAttributesRate() [(int)attri])
        {
            case Hero.RandomAttributeRate.HIGH:
                return Color.green;
            case Hero.RandomAttributeRate.LOW:
                return Color.red;
            default:
                return Color.white;
        }
    }

    /// <summary>
    /// Turns off interaction on all five slot buttons; each slot's setInteractable needs its button
    /// assigned.
    /// </summary>
    public void disableAllButtons(){
        hand1Slot.setInteractable(false);
        hand2Slot.setInteractable(false);
        bodySlot.setInteractable(false);
        ring1Slot.setInteractable(false);
        ring2Slot.setInteractable(false);
    }

    public void enableAllButtons(){
        hand1Slot.setInteractable(true);
        hand2Slot.setInteractable(true);
        bodySlot.setInteractable(true);
        ring1Slot.setInteractable(true);
        ring2Slot.setInteractable(true);
    }
}
