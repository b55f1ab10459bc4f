/*
 * A summoned helper character that joins the hero's camp, stays where it spawned and disappears
 * after a set duration. initDesign reads its stats, AI mode and bullet prefab from a PetDesign.
 * Each turn, doTurn checks expiry against world time, and doAction either waits or attacks the
 * nearest visible enemy in reach. Attacks are animated when the pet's cell is visible, and the
 * tween completion calls onAttackComplete to resolve damage; otherwise damage resolves at once.
 * Damage comes from a weapon or a small roll, plus 30 percent of the hero's attack bonus.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using DG.Tweening;

public class Pet : Character
{
    protected HeroAction curAction;
	private PetDesign petDesign;
    protected int attackBonus;
    public enum PetAI
    {
        Normal,
        Passive,
    }
    protected PetAI ai;
    protected int attackRange;

    protected int duration;
    private int startTime;

    protected GameObject bulletPrefab;

    public Pet() : base() { }

    protected override void Awake()
    {
        base.Awake();
        name = "Pet";
        // Each pet builds its own HUD from world.mobHUDPrefab, parented to itself at zero local
        // offset.
        GameObject hud = GameObject.Instantiate(world.mobHUDPrefab);
        charHUD = hud.GetComponent<CharHUD>();
        hud.transform.SetParent(gameObject.transform);
        hud.GetComponent<RectTransform>().localPosition = new Vector3(0f, 0f, 0f);
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        // World time at spawn; doTurn measures the pet's lifetime from here.
        startTime = world.turnManager.getWorldTime();
        setCamp(world.getHero().Camp);
    }

    public override bool initDesign(ActorDesign design)
    {
        if (!base.initDesign(design))
        {
            return false;
        }
        if (design is PetDesign)
        {
            petDesign = design as PetDesign;
            attackBonus = petDesign.attackBonus;
            AC = petDesign.AC;
            // Only "normal" and "passive" are recognised; any other string leaves ai unchanged,
            // which is Normal for a fresh pet.
            switch(petDesign.ai)
            {
                case "normal":
                    ai = PetAI.Normal;
                    break;
                case "passive":
                    ai = PetAI.Passive;
                    break;
            }
            attackRange = petDesign.attackRange;
            // The bullet prefab is loaded from Prefabs/Bullets/ under Resources, using the
            // design's bullet name.
            bulletPrefab = (GameObject)Resources.Load(Path.Combine(Path.Combine("Prefabs", "Bullets"), petDesign.bullet));
        }
        else
        {
            // A design of another type only logs a warning, and the call still returns true.
            Debug.LogWarning(design.name + " is not PetDesign");
        }
        return true;
    }

    /// <summary>
    /// The empty override means no base per-frame behaviour runs for pets.
    /// </summary>
    protected override void Update()
    {
    }

    public override bool doTurn()
    {
        if (!base.doTurn())
        {
            return false;
        }
        // With startTime 100 and duration 50, the pet dies on its first turn at world time 150 or
        // later, and that turn reports false.
        if (startTime + duration <= world.turnManager.getWorldTime())
        {
            die(null);
            return false;
        }
        doAction();
        return true;
    }

    protected override void doAction()
    {
        base.doAction();
        switch (ai)
        {
            case PetAI.Normal:
                enemy = chooseNearestEnemy();
                // An enemy counts as seen only if it exists, is alive, stands in a field-of-view
                // cell and is not invisible.
                bool enemyInFOV = enemy != null && enemy.isAlive() && world.getLevel().map[enemy.getPos()].fieldOfView && !enemy.IsInvisible();
                aiHunting(enemyInFOV);
                break;
            case PetAI.Passive:
                // Passive pets only pass one time unit each turn.
                spendTime(R.TIME_UNIT);
                endMyTurn();
                break;
        }
    }

    protected virtual bool aiHunting(bool enemyInFOV)
    {
        // Pets never approach; without a target in reach, they wait one time unit.
        if (enemyInFOV && canAttack(enemy))
        {
            return doAttack(enemy);
        }

        spendTime(R.TIME_UNIT);
        endMyTurn();
        return true;
    }

    protected virtual bool canAttack(Character enemy)
    {
        // Ranged pets compare visual distance with attackRange, while melee pets need the enemy in
        // an adjacent cell.
        if (attackRange > 1)
        {
            return distanceInVisual(enemy) <= attackRange;
        }
        else
        {
            return world.getLevel().adjacent(pos, enemy.getPos());
        }
    }

    protected override bool doAttack(Character target)
    {
        base.doAttack(target);
        attackMsg = SingletonMonoBehaviour<Design>.Instance.mobAttackMsg;
        attackMsg = attackMsg.Replace("MOB", displayName);
        attackMsg = attackMsg.Replace("TARGET", target.displayName);
        spendTime(attackTime());
        bool willFireBullet = world.Visible(pos);
        // Animation runs only when the pet's cell is visible: ranged pets fire a bullet and melee
        // pets shake, and the tween completion resolves the hit.
        if (willFireBullet)
        {
            if (attackRange > 1)
            {
                fireBullet(target);
            }
            else
            {
                transform.DOComplete();
                transform.DOShakeScale(0.1f, 0.5f, 2, 30, true)
                                                .OnComplete(() =>
                                          {
                                              onAttackComplete(null, target);
                                          });
            }
        }
        else
        {
            // When the cell is not visible, the hit resolves at once and the turn ends here.
            attack(null, target, 1f);
            endMyTurn();
        }
        // Returns true only on the immediate, not-visible path.
        return !willFireBullet;
    }

    /// <summary>
    /// The empty override keeps the pet where it spawned.
    /// </summary>
    protected override void move(int cell)
    {
    }

    private void fireBullet(Character target)
    {
        GameObject bullet = UnityEngine.Object.Instantiate(bulletPrefab);

        bullet.transform.position = transform.position;
        // LookRotation around the forward axis turns the bullet's up vector toward the target; the
        // flight then lasts 0.2 seconds with linear easing.
        bullet.transform.rotation = Quaternion.LookRotation(Vector3.forward,
            target.gameObject.transform.position - bullet.transform.position);
        bullet.transform.DOMove(target.gameObject.transform.position, 0.2f).SetEase(Ease.Linear).OnComplete(() =>
        {
            onBulletHitTarget(bullet, target);
        });
    }

    public void onBulletHitTarget(GameObject bullet, Character target)
    {
        // The bullet is removed before damage is resolved through onAttackComplete.
        Destroy(bullet);
        onAttackComplete(null, target);
    }

    private Character chooseNearestEnemy()
    {
        List<Character> enemies = world.findVisibleOpposingCampChars(this);
        Character nearestEnemy = null;
        if (enemies != null)
        {
            // Keeps the first enemy found at the smallest visual distance; a null or empty list
            // yields null.
            int minDis = int.MaxValue;
            foreach (Character enemy in enemies)
            {
                int d = distanceInVisual(enemy);
                if (d < minDis)
                {
                    minDis = d;
                    nearestEnemy = enemy;
                }
            }
        }
        return nearestEnemy;
    }

    public override void die(BaseObject killer)
    {
        // The pet ends its turn, leaves blood and a sound, starts a two-second fade, hides its HUD
        // and destroys its GameObject.
        endMyTurn();
        world.createBlood(transform, bioType);
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("mob_die1");

        charSpriteRenderer.DOFade(0, 2);
        charHUD.gameObject.SetActive(false);
        Destroy(gameObject);
    }

    private bool actAttack(HeroAction action)
    {
        enemy = action.target as Character;

        Equipment weapon = wearingSlots[BodyPart.Hand1];
        bool rangedWeapon = weapon is RangedWeapon;
        bool readyToMelee = (rangedWeapon == false) && world.getLevel().adjacent(pos, enemy.getPos()) && enemy.isAlive();
        int range = rangedWeapon ? (weapon as RangedWeapon).getRange() : 0;
        bool readyToShoot = rangedWeapon && !(distanceInVisual(enemy) > range);
        bool canAttack = readyToMelee || readyToShoot;

        if (canAttack)
        {
            spendTime(attackTime());
            charSpriteObj.transform.DOComplete();
            setDirToCell(enemy.getPos());
            if (rangedWeapon)
            {
                charSpriteObj.transform.DOShakeScale(0.1f, 0.5f, 2, 30, true);

                (weapon as RangedWeapon).fireBullet(enemy);
                attackMsg = SingletonMonoBehaviour<Design>.Instance.rangedAttackMsg;
            }
            else //melee
            {
                charSpriteObj.transform.DOShakeScale(0.1f, 0.5f, 2, 30, true)
                                                .OnComplete(() =>
                                          {
                                              onAttackComplete(null, enemy);
                                          });
                attackMsg = SingletonMonoBehaviour<Design>.Instance.meleeAttackMsg;
            }
            attackMsg = attackMsg.Replace("ATTACKER", displayName);
            attackMsg = attackMsg.Replace("TARGET", enemy.displayName);
            return false;
        }
        else
        {
            return false;
        }
    }

    protected override void onAttackComplete(Weapon w, BaseObject target)
    {
        attack(w, target, 1f);
        // curAction is cleared before the base call, which marks the pet as ready for its next
        // action.
        curAction = null; // ready for next action

        base.onAttackComplete(w, target);
    }
    
    public override float getAttackBonus()
    {
        // For example, a hero attack bonus of 10 gives 3.
        return world.getHero().getAttackBonus() * 0.3f;
    }

    public override void calcDamage(Damage damage)
    {
        int weaponDamage = 1; // Monster's fixed damage is its weapon damage :3
        Equipment weapon = wearingSlots[BodyPart.Hand1];
        if (weapon)
        {
            Weapon w = weapon as Weapon;
            weaponDamage += w.rollDamage();
        }
        else
        {
            // Without a weapon, the base of 1 gets a RandomExt.IntRange(0, 1) roll added.
            weaponDamage += RandomExt.IntRange(0, 1);
        }
        // Negative weapon damage is clamped to 0 and logged.
        if (weaponDamage < 0)
        {
            weaponDamage = 0;
            Debug.LogWarning("error calculating weaponDamage");
        }
        float points = weaponDamage + getAttackBonus();
        Debug.Log(name + " inflicts " + points + " points: " + getAttackBonus() + " attack bonus + " + weaponDamage + " weapon damage");
        // With weapon damage 2 and a hero bonus of 10, this gives 2 + 3 = 5 points, rounded to an
        // int.
        damage.points = Mathf.RoundToInt(weaponDamage + getAttackBonus());
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);
        // Write order must match the read order in load.
        writer.Write(attackBonus);
        writer.Write(ai);
        writer.Write(attackRange);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        attackBonus = reader.Read<int>();
        ai = reader.Read<PetAI>();
        attackRange = reader.Read<int>();
    }
}
