/*
 * Egg that a Hero picks up by stepping on it. Using it spawns one Larva at the egg's cell, already
 * hunting. The hasCreated flag stops any later use from spawning a second one.
 */
using UnityEngine;

/*
 * 传入这个, 当玩家使用时生成一只幼虫
 */
public class EggPowerup : PowerupItem
{
    public bool hasCreated = false;

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    public override void stepOnByChar(Character ch)
    {
        base.stepOnByChar(ch);
        if (ch is Hero)
        {
            ch.pickUpPowerup(this);
        }
    }

    protected override void powerUpChar(Character ch)
    {
        if (hasCreated)
            return;
        hasCreated = true;
        Mob m = world.createMob("Larva", pos, false);
        m.state = MobAiState.Hunting;
        GLog.i("A Larva came out of the egg.");
        // Integer Random.Range excludes its upper bound, so this plays either eggBurst0 or
        // eggBurst1.
        AudioManager.Instance.PlaySE("eggBurst" + UnityEngine.Random.Range(0, 2));
        AudioManager.Instance.PlaySE("Squish_ZombieEmerge2");
    }
}
