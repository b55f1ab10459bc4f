/*
 * A ranged mob whose role depends on its GameObject name. "Turret α" buffs its master, "Turret β"
 * weakens nearby opposing mobs, and only γ and δ may attack. It starts in the hero's camp in
 * Hunting state, then re-syncs its camp to its master on every turn before the base turn logic
 * runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class MobTurret : RangedMob
{
    public MobTurret() : base() { }

    protected override void Awake()
    {
        base.Awake();
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        // Joins the hero's camp at start; when a master exists, doTurn follows the master's camp
        // instead.
        setCamp(world.getHero().Camp);
        state = MobAiState.Hunting; // no time-out finding targets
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

    public override bool doTurn()
    {
        // keep with master
        if (world && Master != null && Master.Ref() != null)
        {
            // Re-synced every turn so the turret changes sides along with its master.
            setCamp(Master.Ref().Camp);
        }
        
        if (name == "Turret α")
        {
            // BUFF to Master
            if (Master.Ref() != null && world.getLevel().distance(pos, Master.Ref().getPos()) < 4)
            {
                // While the master is within distance 4, the master gets +0.2 attack rate and +0.7
                // speed rate, reapplied each turn.
                BuffAttack att = Master.Ref().addBuff(Buff.BuffType.Attack) as BuffAttack;
                att.deltaAttackRate = 0.2f;
                att.apply();

                BuffSpeed speed = Master.Ref().addBuff(Buff.BuffType.Speed) as BuffSpeed;
                speed.deltaSpeedRate = 0.7f;
                speed.apply();
            }   
        }
        else if (name == "Turret β")
        {
            // DEBUFF to enemies
            List<BaseObject> objs = world.findObjsInArea(pos, 4, Bomb.ExplodeShape.Square);
            // Turret β covers a square of size 4 around itself; each opposing Mob in it loses 0.5
            // speed rate and 2 AC every turn.
            foreach (BaseObject obj in objs)
            {
                if (obj is Mob && (obj as Mob).Camp != Camp)
                {
                    Mob mob = obj as Mob;

                    BuffSpeed speed = mob.addBuff(Buff.BuffType.Speed) as BuffSpeed;
                    speed.deltaSpeedRate = -0.5f;
                    speed.apply();

                    BuffAC ac = mob.addBuff(Buff.BuffType.AC) as BuffAC;
                    ac.deltaAC = -2;
                    ac.apply();
                }
            }
        }
        else
        {
            // do attack
        }

        return base.doTurn();
    }

    protected override bool canAttack(Character enemy)
    {
        // Only γ and δ go on to RangedMob's visibility and range check; every other name refuses
        // to attack.
        if (name == "Turret γ" || name == "Turret δ")
        {
            return base.canAttack(enemy);
        }
        else
        {
            return false;
        }
    }
}
