/*
 * Ranged weapon that loads its bullet prefab from Prefabs/Bullets, named by the design's bullet
 * field. fireBullet spawns that prefab at the owner, aims it at the target and tweens it there in
 * 0.2 s. onHitTarget then destroys the bullet and hands the hit to the owner. initDesign must run
 * before fireBullet, because it sets both the prefab and the design that supplies the fire sound.
 */
using UnityEngine;
using DG.Tweening;
using System;
using System.IO;

// 远程攻击的武器
public class RangedWeapon : Weapon
{
    private GameObject bulletPrefab;//子弹的预设
    /// <summary>
    /// Lifts both the bullet's start and its destination 0.16 units above the actors' positions.
    /// </summary>
    private Vector3 upOffset = new Vector3(0f, 0.16f, 0f);
    private RangedWeaponDesign rangedWeaponDesign;
    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    public int getRange()//获取攻击范围
    {
        return (itemDesign as RangedWeaponDesign).range;
    }

    public void fireBullet(BaseObject target)//开火!
    {
        GameObject bullet = UnityEngine.Object.Instantiate(this.bulletPrefab);//生成一个子弹
        bullet.transform.position = this.owner.transform.position + upOffset;//子弹位置
        Vector3 targetPosition = target.gameObject.transform.position + upOffset;//目标位置
        // Keeping forward on the Z axis and setting up toward the target turns the sprite's up
        // axis to face the target in the 2D plane.
        bullet.transform.rotation = Quaternion.LookRotation(Vector3.forward, targetPosition - bullet.transform.position);//子弹旋转定向
        bullet.transform.DOMove(targetPosition, 0.2f, false).SetEase(Ease.Linear).OnComplete(() =>
        {
            onHitTarget(bullet, target);
        });//子弹动态

        AudioManager.Instance.PlaySE(rangedWeaponDesign.fireSound);//playsound
    }

    // 命中目标
    public void onHitTarget(GameObject bullet, BaseObject target)
    {
        // The bullet is destroyed before the owner resolves the hit.
        UnityEngine.Object.Destroy(bullet);
        owner.onRangedWeaponHitTarget(this, target);
    }

    public override bool initDesign(ActorDesign design)
    {
        base.initDesign(design);
        rangedWeaponDesign = design as RangedWeaponDesign;
        bulletPrefab = Resources.Load(Path.Combine(Path.Combine("Prefabs", "Bullets"), rangedWeaponDesign.bullet)) as GameObject;
        return true;
    }
}
