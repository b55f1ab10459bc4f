using UnityEngine;

public class ZombieCamouflage : MiscItem, ICanUseFromBag
{
    public int duration = 10000;
    public override bool use(Actor src, Actor target)
    {
        var cp = Camp.Zombie;
        if (name == Design.HumanCamouflage)
        {
            cp = Camp.Human;
        }

        world.getHero().putOnCamouflage(cp, duration);
        world.effects.smoke(world.getHero().transform.position);

        return base.use(src, target);
    }
}
