/*
 * Ranged mob whose shot is a bomb item, created in its bag and thrown at the target's cell. It
 * then turns to face that cell.
 */
using UnityEngine;


public class MobMafiaBozz : RangedMob {
    public MobMafiaBozz() {
    }
    protected override void Awake() {
        base.Awake();
    }
    protected override void Start() {
        base.Start();
    }
    protected override void Update() {
        base.Update();
    }
    public override bool initDesign(ActorDesign design) {
        if (!base.initDesign(design))
            return false;
        return true;
    }
    public override void fireBullet(Character target) {
        // A fresh bomb item is created for every shot.
        Item bomb = world.createItemInCharBag("Bomb Plus", this);
        bomb.throwMe(pos, target.getPos());        
        setDirToCell(target.getPos());
    }
}
