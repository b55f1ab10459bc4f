/*
 * Beer potion: after the normal potion use, the hero receives one Beer Bottle in the bag, but only
 * if the hero owned the beer.
 */
using UnityEngine;

public class PotionBeer : Potion
{
    public override bool use(Actor src, Actor target)
    {
        bool result = base.use(src, target);
        if (owner == world.getHero())
        {
            world.createItemInCharBag("Beer Bottle", world.getHero(), 1);
        }
        return result;
    }
}
