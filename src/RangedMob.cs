/*
 * A mob that attacks from range with a bullet prefab and backs away from enemies that come too
 * close. initDesign reads attackRange and the bullet from a MobDesign. Each turn, aiHunting
 * chooses between leaving a guard zone, backing away, shooting, approaching, or falling back to a
 * parent or wandering state. A shot spends attack time, tweens a bullet to the target and resolves
 * damage in onHitTarget when the tween finishes.
 */
using System.IO;
using UnityEngine;
using DG.Tweening;

public class RangedMob : Mob
{
    protected int attackRange;
    private GameObject bulletPrefab;

    public RangedMob() : base() { }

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
            MobDesign mobDesign = design as MobDesign;
            attackRange = mobDesign.attackRange;
            bulletPrefab = (GameObject)Resources.Load(Path.Combine(Path.Combine("Prefabs", "Bullets"), mobDesign.bullet));
        }
        return true;
    }

    protected override bool doAttack(Character enemy)
    {
        attackMsg = SingletonMonoBehaviour<Design>.Instance.mobAttackMsg;
        attackMsg = attackMsg.Replace("MOB", displayName);
        attackMsg = attackMsg.Replace("TARGET", enemy.displayName);
        spendTime(attackTime());
        // The bullet is fired whether or not the cell is visible; the return value is true only
        // when the mob's cell is not visible.
        bool willFireBullet = world.Visible(pos);

        fireBullet(enemy);
        return !willFireBullet;
    }

    protected override bool canAttack(Character enemy)
    {
        // Two mobs whose cells are both out of view do not fight each other; otherwise reach is
        // visual distance compared with attackRange.
        if (enemy is Mob && !world.Visible(pos) && !world.Visible(enemy.getPos()))
        {
            return false;
        }
        return distanceInVisual(enemy) <= attackRange;
    }

    /// <summary>
    /// kiting
    /// </summary>
    /// <returns></returns>
    protected virtual bool needToKeepDistance(Character enemy)
    {
        // Immobile mobs and a missing enemy never trigger kiting.
        if (moveSpeed() <= 0 || enemy == null)
        {
            return false;
        }
        // Kites when within half the range by integer division; for example, range 5 kites at
        // distance 2 or less.
        return distanceInVisual(enemy) <= attackRange / 2;
    }

    protected override bool aiHunting(bool enemyInFOV, bool justAlerted)
    {
        enemySeen = enemyInFOV;
        bool needKeepDistance = needToKeepDistance(enemy);
        if (enemyInFOV)
        {
            targetPos = enemy.getPos();
        }
        // An attractive target overrides the enemy's position as the destination.
        if (attractiveTarget != null)
        {
            targetPos = attractiveTarget.getPos();
        }

        // out of guard range
        if (parentAi == MobAiState.Guardian && !isInGuardianTargetsRoom())
        {
            // A guardian that has left its targets' room drops back to its parent state and waits
            // one move time.
            popAiState();
            spendTime(moveTime());
            endMyTurn();
            return true;
        }

        // kiting
        if (needKeepDistance && Utils.randomChoose(new int[] { 40, 60 }) > 0)
        {
            // Kiting is rolled with weights 40 and 60 and takes the whole turn. If stepping away
            // from targetPos fails, the mob waits one time unit instead, and it does not shoot
            // that turn.
            if (targetPos != -1 && getFurther(targetPos))
            {

            }
            else
            {
                spendTime(R.TIME_UNIT);
                endMyTurn();
            }
            return true;
        }

        // attack if possible
        if (enemyInFOV && canAttack(enemy))
        {
            return doAttack(enemy);
        }

        // go to target
        if (targetPos != -1 && getCloser(targetPos))
        {
            return true;
        }

        // restore ai state
        if (parentAi != default(MobAiState))
        {
            // With nothing to attack or reach, the mob returns to its parent state. With none, it
            // starts wandering toward a random destination with the round counter reset.
            popAiState();
        }
        else
        {
            state = MobAiState.Wandering;
            roundsInWandering = 0;
            targetPos = world.getLevel().randomDestination();
        }

        spendTime(R.TIME_UNIT);
        endMyTurn();
        return true;
    }

    public virtual void fireBullet(Character target)
    {
        GameObject bullet = UnityEngine.Object.Instantiate(bulletPrefab);
        var bulletScript = bullet.GetComponent<Bullet>();

        bullet.transform.position = transform.position;
        bullet.transform.rotation = Quaternion.LookRotation(Vector3.forward,
            target.gameObject.transform.position - bullet.transform.position);
        // Flight time comes from the prefab's Bullet component, and the hit is resolved when the
        // tween completes.
        bullet.transform.DOMove(target.gameObject.transform.position, bulletScript.flyingTime).SetEase(Ease.Linear).OnComplete(() =>
        {
            onHitTarget(bullet, target);
        });

        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("mob_fire");
    }

    public void onHitTarget(GameObject bullet, Character target)
    {
        world.effects.hit(bullet.transform.position);
        Destroy(bullet);
        // The hit effect uses the bullet's final position before the bullet is destroyed.
        onAttackComplete(null, target);
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);
        // Write order must match the read order in load.
        writer.Write(attackRange);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        attackRange = reader.Read<int>();
    }
}
