/*
 * Abstract base for powerups. use hands its target, cast to Character (null if the target is not
 * one), to the subclass's powerUpChar, then runs the normal Item use.
 */
using UnityEngine;

/*
 * 特殊道具, 当使用这个道具时, 调用他的传入的效果传入自身和使用它的对象之间
 */

public abstract class PowerupItem : Item
{
    protected PowerupItem() : base()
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

    //implement this in childs to modify char
    protected abstract void powerUpChar(Character ch);

    public override bool use(Actor src, Actor target)
    {
        powerUpChar(target as Character);
        return base.use(src, target);
    }
}
