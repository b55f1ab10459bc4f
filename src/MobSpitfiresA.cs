/*
 * A ranged mob whose hits may also slow the target.
 */
using UnityEngine;

public class MobSpitfiresA : RangedMob
{
    public MobSpitfiresA() : base() { }

    protected override void Awake()
    {
        base.Awake();
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }

    public override bool initDesign(ActorDesign design)
    {
        if (!base.initDesign(design))
        {
            return false;
        }
        if (design is MobDesign)
        {
            
        }
        return true;
    }

    protected override void applyAttackDebuff(Character enemy, Damage damage)
    {
        base.applyAttackDebuff(enemy, damage);

        // moveslow debuff
        if (RandomExt.Float() < 0.5f)
        {
            // Half the time, a Speed buff is added to the target and applied with whatever values
            // addBuff gives it.
            Buff speed = enemy.addBuff(Buff.BuffType.Speed);
            speed.apply();
        }
    }
}
