/*
 * Abstract wand equipment. initDesign reads speed, a damage formula and a bullet prefab from a
 * WandDesign. cast traces a path with Ballistica between two cells, fires a bullet to the cell it
 * returns and costs 2 durability. When the bullet's 0.2 s tween ends, the subclass's bulletHit
 * applies the effect, the bullet is destroyed and the owner is told the cast is complete. Of the
 * wand's own fields, save and load only speed.
 */
using UnityEngine;
using System.IO;
using System;
using DG.Tweening;

public abstract class Wand : Equipment
{
    protected float speed;
    protected DamageFormular damage;
    protected GameObject bulletPrefab;

    /// <summary>
    /// These three flags are passed unchanged to Ballistica.cast in cast.
    /// </summary>
    protected bool bulletKeepFlying;
    protected bool bulletHitChar;
    protected bool bulletHitObjs;

    protected Wand() : base()
    {
    }

    protected override void Start()
    {
        base.Start();
    }

    public override bool initDesign(ActorDesign design)
    {
        if (base.initDesign(design))
        {
            // Even after the base succeeds, a design that is not a WandDesign makes the wand fail
            // to initialise.
            if (!(design is WandDesign))
                return false;
            WandDesign d = design as WandDesign;
            speed = d.speed;
            damage = new DamageFormular(d.damage);
            // The prefab comes from Prefabs/Bullets by the design's bullet name.
            bulletPrefab = Resources.Load(Path.Combine(Path.Combine("Prefabs", "Bullets"), d.bullet)) as GameObject;
            return true;
        }
        else
        {
            return false;
        }
    }

    public virtual void cast(int fromCell, int toCell)
    {
        int target = Ballistica.cast(fromCell, toCell, -1, bulletKeepFlying, bulletHitChar, bulletHitObjs);
        fireBullet(target);
        decreaseDurability(2f);
    }

    public bool canCast()
    {
        return true;
    }

    public float getSpeed()
    {
        return speed;
    }

    public void fireBullet(int cell)
    {

        GameObject bullet = UnityEngine.Object.Instantiate(this.bulletPrefab);
        bullet.transform.position = owner.transform.position;
        // The bullet starts at the owner's position and ends at the tile's world position, with no
        // height offset.
        Vector3 targetPosition = World.TileToWorldPos(cell);
        bullet.transform.rotation = Quaternion.LookRotation(Vector3.forward, targetPosition - bullet.transform.position);
        bullet.transform.DOMove(targetPosition, 0.2f, false).SetEase(Ease.Linear).OnComplete(() =>
        {
            onBulletReachedTarget(bullet, cell);
        });

        AudioManager.Instance.PlaySE((design as WandDesign).sound);
    }

    public virtual void onBulletReachedTarget(GameObject bullet, int cell)
    {
        // The effect is applied before the bullet is destroyed and before the owner's completion
        // callback.
        bulletHit(cell);
        UnityEngine.Object.Destroy(bullet);
        owner.onCastComplete(this, cell);
        AudioManager.Instance.PlaySE("hit_bullet");
    }

    #region save and load

    public override void save(ES2Writer writer)
    {
        base.save(writer);
        writer.Write(speed);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        speed = reader.Read<float>();
    }

    #endregion

    protected abstract void bulletHit(int cell);
}
