/*
 * Mob whose hunting turn depends on whether it can attack the enemy in view. If it can, it picks
 * with even odds between attacking and moving away; if it cannot, it lays an egg item near the
 * enemy. With no enemy in view it falls asleep. No egg is laid while five or more lie on the
 * ground.
 */
using UnityEngine;
using System.Collections.Generic;

public class MobQueen : Mob {
	public MobQueen() {

    }

    protected override bool aiHunting(bool enemyInFOV, bool justAlerted) {
        enemySeen = enemyInFOV;
        if (enemyInFOV) {
            if (canAttack(enemy)) {
                // Equal weights: 0 selects the attack, and the other choice retreats.
                int rand = Utils.randomChoose(50, 50);
                if (rand == 0)
                    return doAttack(enemy);
                else {
                    targetPos = enemy.getPos();
                    if (targetPos != -1 && getFurther(targetPos))
                        return true;
                    // Could not move away, so it just waits a time unit.
                    spendTime(1 * R.TIME_UNIT);
                    endMyTurn();
                    return true;
                }
            }
            else {
                targetPos = enemy.getPos();
                spawnEggAround(targetPos);
                spendTime(1 * R.TIME_UNIT);
                endMyTurn();
            }
            return true;
        }

        // No enemy in view: it sleeps and shows the sleep tip.
        spendTime(1 * R.TIME_UNIT);
        state = MobAiState.Sleeping;
        charHUD.changeTipOnHead(CharHUD.TipsOnHead.Sleep);
        endMyTurn();
        return true;
    }

    void spawnEggAround(int cell) {
        List<Item> items = world.findItemsOnGround(Design.ItemEggName);
        if (items != null && items.Count >= 5)
            return;
        // The cell index splits into x and y by level width; for example width 20 and cell 45 give
        // x 5, y 2.
        int x = cell % world.getLevel().width();
        int y = cell / world.getLevel().width();

        int maxDX = Random.Range(1, 5);
        int maxDY = Random.Range(1, 5);
        // Offsets of 1 to 4 on each axis with a random sign, since integer Random.Range excludes
        // its upper bound.
        x += Random.Range(0, 2) == 0 ? maxDX : -maxDX;
        y += Random.Range(0, 2) == 0 ? maxDY : -maxDY;
        
        int anotherCell = y * world.getLevel().width() + x;
        // The cell returned by the cast from the enemy's cell toward that point is used. If it is
        // the start cell, no egg is laid.
        int back = Ballistica.cast(cell, anotherCell, -1, false, true);
        if (back == cell)
            return;

        // An item already on that cell also cancels the egg.
        if (world.existItem(back))
            return;

        world.createItemInCell(Design.ItemEggName, back);
        
    }
}
