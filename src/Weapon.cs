/*
 * DamageFormular holds a dice formula parsed from text such as "2d6+3". Weapon builds one from its
 * WeaponDesign, randomises it per item and saves it field by field. Weapon also exposes the
 * OnAttack event, to which WeaponEffect components on the same object subscribe, so
 * applyAttackDebuff triggers each effect's roll. A thrown weapon makes the hero attack any
 * character outside the hero's camp with a factor of 2, and bounces off on a miss.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class DamageFormular
{
    public int damageRolls;
    public int damageDiceSize;
    public int damageBonus;
    public DamageFormular(int r, int d, int b)
    {
        damageRolls = r;
        damageDiceSize = d;
        damageBonus = b;
    }

    public DamageFormular(string formular)
    {
        // Splitting on both "d" and "+" turns "2d6+3" into 2, 6 and 3, while "2d6" has no third
        // part and leaves the bonus at 0. Trim allows spaced forms such as "2d6 + 3".
        string[] parts = formular.Split(new string[]{"d", "+"}, StringSplitOptions.None);
        damageRolls = int.Parse(parts[0].Trim());
        damageDiceSize = int.Parse(parts[1].Trim());
        if (parts.Length > 2)
        {
            damageBonus = int.Parse(parts[2].Trim());
        }
    }

    public int rollDamage()
    {
        int damage = 0;
        for (int i = 0; i < damageRolls; i++)
        {
            // Integer Random.Range excludes the maximum, hence the +1: each die gives 1 to
            // damageDiceSize. The bonus is not added here; getDamageBonus exposes it separately.
            damage += UnityEngine.Random.Range(1, damageDiceSize + 1);
        }
        return damage;
    }

    public string getDesc()
    {
        // The bonus appears only when positive, for example "2d6 +3"; a zero bonus gives just
        // "2d6".
        string desc = damageRolls + "d" + damageDiceSize;
        if (damageBonus > 0)
        {
            desc += " +" + damageBonus;
        }
        return desc;
    }
}

// 武器
public class Weapon : Equipment
{
    protected DamageFormular damageFormular;// 伤害公式
    protected float speed;//攻击速度 which can affect the num of attacks of mobs in a time
    protected float critical;//暴击率

    public delegate bool OnAttackDelegate(Character src, Character dest, Damage damage);

    /// <summary>
    /// applyAttackDebuff discards the handlers' bool results.
    /// </summary>
    public event OnAttackDelegate OnAttack;//事件 被打的时候再这件事上面
    
    public Weapon() : base()
    {
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    public override bool initDesign(ActorDesign design)
    {
        if (base.initDesign(design))
        {
            WeaponDesign d = itemDesign as WeaponDesign;
            damageFormular = new DamageFormular(d.damage);
            speed = d.speed;
            critical = d.critical;
            return true;
        }
        else
        {
            return false;
        }
    }

    public override void generateRandomAttributes()
    {
        base.generateRandomAttributes();
        WeaponDesign wd = itemDesign as WeaponDesign;
        // Only a bonus above 2 varies. If both random factors hit their maximum, a bonus of 10 can
        // move between 5 and 18.
        if (damageFormular.damageBonus > 2)
        {
            int variateDown = Mathf.RoundToInt(damageFormular.damageBonus * RandomExt.Float(0.5f));
            int variateUp = Mathf.RoundToInt(damageFormular.damageBonus * RandomExt.Float(0.8f));
            damageFormular.damageBonus += RandomExt.IntRange(-variateDown, variateUp);
        }
        // Dice size varies only when it exceeds the roll count, and the roll count only when it
        // exceeds dice size. The roll check runs after dice size has already changed, so a
        // shrunken dice size can let both vary.
        if (damageFormular.damageDiceSize > 2 && damageFormular.damageDiceSize > damageFormular.damageRolls)
        {
            int variateDown = Mathf.RoundToInt(damageFormular.damageDiceSize * RandomExt.Float(0.25f));
            int variateUp = Mathf.RoundToInt(damageFormular.damageDiceSize * RandomExt.Float(0.3f));        
            damageFormular.damageDiceSize += RandomExt.IntRange(-variateDown, variateUp);
        }
        if (damageFormular.damageRolls > 2 && damageFormular.damageRolls > damageFormular.damageDiceSize)
        {
            int variateDown = Mathf.RoundToInt(damageFormular.damageRolls * RandomExt.Float(0.25f));
            int variateUp = Mathf.RoundToInt(damageFormular.damageRolls * RandomExt.Float(0.25f));        
            damageFormular.damageRolls += RandomExt.IntRange(-variateDown, variateUp);
        }
        // Critical is reset to 1x to 2x the design value, for example 0.05 becomes somewhere from
        // 0.05 to 0.1.
        critical = RandomExt.Float(1f, 2f) * wd.critical;
    }

    public override string getFullDesc()
    {
        string msg = string.Empty;
        // Each WeaponEffect component in this object or its children adds its description on a new
        // line.
        WeaponEffect[] wes = GetComponentsInChildren<WeaponEffect>();
        foreach (WeaponEffect we in wes)
        {
            msg += "\n" + we.getFullDesc();
        }
        return GLog.format("DAMAGE: " + damageFormular.getDesc(), GLog.TextStyle.Important) +
                    "\nATTACK SPEED:\t" + getSpeed().ToString("P0") +
                    "\nCRITICAL:\t\t" + getCritical().ToString("+0.0%;-#.#%") +
                    "\nDURABILITY:\t" + Mathf.RoundToInt(durability) + " / " + (design as WeaponDesign).durability +
                    "\n" + base.getFullDesc() + msg;

    }

    public int getDamageBonus()
    {
        return damageFormular.damageBonus;
    }

    public int rollDamage()
    {
        return damageFormular.rollDamage();
    }

    public float getSpeed()
    {
        return speed;
    }

    public float getCritical()
    {
        return critical;
    }

    public override void onThrowTo(Actor src, Actor target)
    {
        base.onThrowTo(src, target);
        // The attacker is always the hero, whoever threw the weapon, and only characters in a camp
        // other than the hero's are attacked.
        if (target is Character && (target as Character).Camp != world.getHero().Camp)
        {
            Character ch = target as Character;
            bool success = true;
            if (world.getHero().attack(this, ch, 2f))
            {
                world.playHitSound(this, ch);
            }
            else
            {
                success = false;
            }

            // Durability is lost whether the attack hits or misses; the miss text and bounce
            // happen only if the weapon survives the loss.
            bool intact = decreaseDurability(Design.DURABILITY_LOSS_THROW_TO_ACTOR);
            if (intact && !success)
            {
                bounceOnGround();
                world.effects.popEffectText(new Vector2(target.transform.position.x, target.transform.position.y + 0.16f), "miss", GameColors.uiOrange, false);
            }
        }
    }

    //call this before applying damage
    public void applyAttackDebuff(Character src, Character target, Damage damage)
    {
        if (OnAttack != null)
        {
            OnAttack(src, target, damage);
        }
    }

    #region save and load

    /// <summary>
    /// load reads the values back in this exact order: rolls, dice size, bonus, speed, critical.
    /// </summary>
    public override void save(ES2Writer writer)
    {
        base.save(writer);
        writer.Write(damageFormular.damageRolls);
        writer.Write(damageFormular.damageDiceSize);
        writer.Write(damageFormular.damageBonus);
        writer.Write(speed);
        writer.Write(critical);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        int r = reader.Read<int>();
        int d = reader.Read<int>();
        int b = reader.Read<int>();
        damageFormular = new DamageFormular(r, d, b);
        speed = reader.Read<float>();
        critical = reader.Read<float>();
    }

    #endregion
}
