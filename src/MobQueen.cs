/*
 * Drives a queen mob's hunting turn. When its enemy is in view and within attack reach, it either
 * attacks or backs away, with even odds. When the enemy is in view but out of reach, it lays an
 * egg instead of moving. When the enemy is out of view, it falls asleep. Egg laying aims at a
 * random nearby cell, traces a path there from the queen's cell, and stops when the level already
 * holds five or more eggs.
 */
using System;
using Evlarix;
using UnityEngine;

public class MobQueen : Mob
{
    protected override bool aiHunting(bool enemyInFOV, bool justAlerted)
    {
        this.enemySeen = enemyInFOV;
        if (enemyInFOV)
        {
            if (this.canAttack(this.enemy))
            {
                // Two equal weights, so index 0 attacks and any other value falls to the retreat
                // branch.
                int index = Utils.randomChoose(50, 50);
                if (index == 0)
                {
                    return this.doAttack(this.enemy);
                }
                else
                {
                    this.targetPos = this.enemy.getPos();
                    if (this.targetPos != -1)
                    {
                        // A true result means the queen moved away and its turn is used. Otherwise
                        // it falls through and waits one tick in place.
                        if (this.getFurther(this.targetPos))
                        {
                            return true;
                        }
                    }
                    this.spendTime(Design.TICK);
                    this.endMyTurn();
                    return true;
                }
            }
            else
            {
                // Laying an egg takes the place of closing in, so a queen that cannot reach its
                // enemy never approaches it on this path.
                this.spawnEggAround(this.pos);
                this.spendTime(Design.TICK);
                this.endMyTurn();
                return true;
            }
        }
        else
        {
            this.spendTime(Design.TICK);
            // Losing sight of the enemy sends the queen straight to sleep, with the sleep tip
            // shown on its head.
            this.state = MobAiState.Sleeping;
            this.charHUD.changeTipOnHead(CharHUD.TipsOnHead.Sleep);
            this.endMyTurn();
            return true;
        }
    }

    private void spawnEggAround(int cell)
    {
        var eggs = world.findItemsOnGround(Design.ItemEggName);
        // Counts every egg lying on the ground across the level. Once there are five, no more are
        // laid until some are gone.
        if (eggs != null && eggs.Count >= 5) return;

        var x = cell % world.getLevel().width();
        var y = cell / world.getLevel().width();

        // The offset is 1 to 4 cells on each axis with a random sign, kept inside the map, so away
        // from its edges the egg never lands on the queen's row or column. Example: a cell of 23 on
        // a level 10 wide is (3,2); dx=2 and dy=-1 give (5,1), which is cell 15.
        int dx = UnityEngine.Random.Range(1, 5);
        int dy = UnityEngine.Random.Range(1, 5);
        x = Mathf.Clamp(x + (UnityEngine.Random.Range(0, 2) == 0 ? dx : -dx), 0, world.getLevel().width() - 1);
        y = Mathf.Clamp(y + (UnityEngine.Random.Range(0, 2) == 0 ? dy : -dy), 0, world.getLevel().height() - 1);
        
        var eggCell = y * world.getLevel().width() + x;

        // The path is cast from the queen toward the chosen cell and stops where it is blocked. If
        // it is blocked at once and ends on the queen's own cell, no egg is laid.
        var eggDropCell = Ballistica.cast(cell, eggCell, -1, false, true);
        if (eggDropCell == cell)
        {
            return;
        }

        // Eggs never stack on a cell that already holds an item.
        if (world.existItem(eggDropCell))
        {
            return;
        }

        world.createItemInCell(Design.ItemEggName, eggDropCell, 1);
    }
}
