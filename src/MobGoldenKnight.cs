/*
 * Runs a boss that, until it drops below 30% of its maximum HP, periodically shields itself with a
 * huge AC buff while hunting. After that it sheds its golden gear as loot and carries on as a
 * weaker zombie. doAction drives both phases after the base turn logic, and the one-way hasTurned
 * flag stops both the buff cycle and the change from happening again. The turn counter, the buff
 * interval and hasTurned are saved and loaded in the same order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MobGoldenKnight : MobBoss {
    /// <summary>
    /// Counts only actions taken in the Hunting state, and is reset to zero each time the buff
    /// fires.
    /// </summary>
    private int myTurnsInHuntingState;
    private bool hasTurned;
    /// <summary>
    /// Interval, in counted hunting actions, between AC buffs; it is rerolled after each buff.
    /// </summary>
    private int TurnsToAddBuff = 5;

    protected override void Start() {
        base.Start();
    }

    protected override void Update() {
        base.Update();
    }

    protected override void OnFirstTimeSeeHero() {
        base.OnFirstTimeSeeHero();
        AudioManager.Instance.PlayBGM("boss pharaoh");
    }

    protected override void applyAttackDebuff(Character enemy, Damage damage) {
        base.applyAttackDebuff(enemy, damage);
    }

    protected override void doAction() {
        base.doAction();
        if (!hasTurned) {
            if (state == MobAiState.Hunting) {
                myTurnsInHuntingState++;
                // With the starting interval of 5, the fifth hunting action triggers the buff; the
                // next interval is 5 plus RandomExt.IntRange(0, 2).
                if (myTurnsInHuntingState >= TurnsToAddBuff) {
                    myTurnsInHuntingState = 0;
                    TurnsToAddBuff = 5 + RandomExt.IntRange(0, 2);
                    BuffAC forceTheEnemy = addBuff(Buff.BuffType.AC) as BuffAC;
                    // The AC bonus and duration are fixed values; turnIntoSmallZombie removes this
                    // buff again.
                    forceTheEnemy.deltaAC = 99999;
                    forceTheEnemy.duration = 3000;
                    forceTheEnemy.apply();
                }
            }

            // Checked on every action before turning, hunting or not; with MaxHP 200 the threshold
            // is 60, so hp 59 triggers the change.
            if (hp < MaxHP * 0.3f) {
                hasTurned = true;
                dropGoldenEquipments();
                turnIntoSmallZombie();
            }
        }
    }

    private void dropGoldenEquipments() {
        // One more than what RandomExt.chances returns for the weights 80, 19 and 1.
        int numOfGoldEq = 1 + RandomExt.chances(80, 19, 1);
        string[] allEqNames = new string[] { "Gold Helmet", "Gold Armor", "Gold Boots", "Gold Shield" };
        List<string> candidates = new List<string>(allEqNames);
        for (int i = 0; i < numOfGoldEq; i++) {
            int randomIndex = RandomExt.Int(candidates.Count);
            string itemName = candidates[randomIndex];
            // Removing the picked name means a single drop never repeats a piece.
            candidates.RemoveAt(randomIndex);
            Item droppedItem = world.createItemInCell(itemName, pos, 1);
            droppedItem.dropAround(pos);
        }
    }

    private void turnIntoSmallZombie() {
        charSpriteRenderer.sprite = SpriteMgr.I.getSprite("Zombie/npc/monster_01");
        setCamp(Camp.Hybrid);
        // Stats are set directly rather than through buffs, replacing the previous values.
        AC = 1;
        attackBonus = 2;
        removeBuff(Buff.BuffType.AC);
        AudioManager.Instance.PlaySE("zombie_rebirth" + RandomExt.IntRange(1, 2));
        string txt = I2.Loc.ScriptLocalization.AhMyArmor;
        world.effects.speak(transform, txt, true, 2);
    }

    public override void save(ES2Writer writer) {
        base.save(writer);
        writer.Write(myTurnsInHuntingState);
        writer.Write(TurnsToAddBuff);
        writer.Write(hasTurned);
    }

    public override void load(ES2Reader reader) {
        base.load(reader);
        myTurnsInHuntingState = reader.Read<int>();
        TurnsToAddBuff = reader.Read<int>();
        hasTurned = reader.Read<bool>();
        // Only the sprite is reapplied after loading; the other changes from turnIntoSmallZombie
        // are not redone here.
        if (hasTurned) {
            charSpriteRenderer.sprite = SpriteMgr.I.getSprite("Zombie/npc/monster_01");
        }
    }
}
