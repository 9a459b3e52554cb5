/*
 * A mob whose stats grow with dungeon depth. On death it rolls several independent extra drops on
 * top of the base drops.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class MobVendorLurker : Mob
{
    public MobVendorLurker () {
    }

    public override bool initDesign (ActorDesign design)
    {
        if (!base.initDesign (design))
            return false;

        if (design is MobDesign) {
            MobDesign mobDesign = design as MobDesign;

            // Max HP gains 6 per depth and HP is filled to it, so design hp 10 at depth 4 gives
            // 34. Attack bonus adds the depth. AC uses integer division, so depth 4 gives 1 + 1 =
            // 2 and depths 0 to 2 give 1.
            setBaseMaxHP (mobDesign.hp + 6 * world.Depth);
            hp = MaxHP;

            attackBonus = mobDesign.attackBonus + world.Depth;
            AC = 1 + world.Depth / 3;
        } 
        return true;
    }

    protected override void dropItems(bool hasFlesh) {
        base.dropItems(hasFlesh);

        // Each roll is separate: 30% for a health potion, 30% for Antiserum, 20% for Strange
        // Brain, then 30% for each powerup id. Several items can therefore drop at once.
        if (RandomExt.Float() < 0.3f) {
            string id = LevelItemGenerator.getHealthPotionDropList(Design.CurrentTire()).dropOne(1);
            
            // create one give that drop
            Item item = world.createItemInCell(id, pos, 1);
            item.dropAround(pos);
        }       

        if (RandomExt.Float() < 0.3f) {
            // create antiserum
            Item item = world.createItemInCell("Antiserum", pos, 1);
            item.dropAround(pos);
        }       

        if (RandomExt.Float() < 0.2f) {
            // create Strange Brain
            Item item = world.createItemInCell("Strange Brain", pos, 1);
            item.dropAround(pos);
        }      

        List<string> powerupIds = LevelItemGenerator.getPowerupPotionDropList(Design.CurrentTire()).getAll();
        if (powerupIds != null && powerupIds.Count > 0) {
            for (int i = 0; i < powerupIds.Count; i++) {
                if (RandomExt.Float() < 0.3f) {
                    // create 1 powerup give that drop
                    Item item = world.createItemInCell(powerupIds[i], pos, 1);
                    item.dropAround(pos);
                }       
            }
        }
    }
}
