/*
 * Camouflage item: using it always disguises the hero, never the target. The camp is Zombie, or
 * Human when the item's name equals Design.HumanCamouflage, and it lasts for duration, with smoke
 * at the hero.
 */
using UnityEngine;

public class ZombieCamouflage : MiscItem, ICanUseFromBag
{
    public int duration = 10000;
    public override bool use(Actor src, Actor target)
    {
        var camp = Camp.Zombie;
        if (name == Design.HumanCamouflage)
        {
            camp = Camp.Human;
        }

        world.getHero().putOnCamouflage(camp, duration);
        world.effects.smoke(world.getHero().transform.position);

        return base.use(src, target);
    }
}
