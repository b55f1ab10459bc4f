/*
 * Map elements live for a set number of turns. On each turn they interact with every object in
 * their cell, count down their remaining life, and remove themselves from the world when it runs
 * out. Liquids cast an optional buff on each object they touch and save their remaining flood
 * weight. Fire burns the FireSource it was lit on once per turn and fades out when that source is
 * spent. Each save method writes its base fields first, and the matching load method reads them
 * back in the same order.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

 /// <summary>
 /// 所有关卡地图元素的基类
 /// 火、雷电、毒气这种实际上不存在的元素
 /// 也用做这个类的衍生类
 /// </summary>
public class Element : BaseObject
{

    /// <summary>
    /// The starting lifetime in turns, copied into lifeTimeRemain on Create; with the default 10
    /// and one unit spent per turn, the element expires on its tenth turn.
    /// </summary>
    [SerializeField] protected float lifeTime = 10;
    [SerializeField] protected float lifeTimeRemain;

    protected SpriteRenderer spriteRenderer;

    protected override void Awake()
    {
        base.Awake();
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public override bool Create(GameObject prefab)
    {
        if (base.Create(prefab) == true)
        {
            // The lifetime is reset only when the base Create succeeds.
            lifeTimeRemain = lifeTime;
            return true;
        }
        return false;
    }

    /// <summary>
    /// 重写这个函数使元素和一个实体互动
    /// 不要在这个函数里面主动故意调用元素的DoTurn，这是大忌
    /// </summary>
    /// <param name="obj"></param>
    public virtual void Interact(BaseObject obj)
    {

    }

    /// <summary>
    /// Each turn consumes exactly one unit of lifetime.
    /// </summary>
    protected float timeElapse()
    {
        return 1;
    }

    public override bool doTurn()
    {

        if (base.doTurn() == true)
        {

            // 获取位于元素位置的所有entity 并执行Interact
            List<BaseObject> list = world.getBaseObjectsInCell(pos);
            // Walking the list backwards keeps the indices valid if an entry is removed during
            // Interact.
            for (int i = list.Count - 1; i >= 0; --i)
            {
                Interact(list[i]);
            }

            lifeTimeRemain -= timeElapse();
            
            // 检查自己的生存时间 到时候了就自杀
            if (lifeTimeRemain <= 0.001f)
            {
                endMyTurn();
                DestroySelf();
                return false;
            }

            // Time is spent only while the element is still alive.
            spendTime(R.TIME_UNIT);
            endMyTurn();
        }

        // This also returns true when base.doTurn failed; only expiry yields false.
        return true;
    }

   
    /// <summary>
    /// 自杀
    /// </summary>
    public void DestroySelf()
    {        
        // The element leaves the world's bookkeeping before its game object is despawned.
        world.removeObjectByEvent(this);
        TrashMan.despawn(gameObject);
    }

    public override void save( ES2Writer writer)
    {
        base.save( writer);
        writer.Write(lifeTimeRemain);
    }

    public override void load( ES2Reader reader)
    {
        base.load( reader);
        lifeTimeRemain = reader.Read<float>();
    }

} // class Element

/// <summary>
/// 液体，包括水、油、血、消防液
/// </summary>
public class ElementLiquid : Element
{
    /// <summary>
    /// 液体流动的最大数量
    /// 如果设在0则只能代表这个格子上自己原有数量的液体
    /// </summary>
    [SerializeField]
    private int floodWeight = 0;

    /// <summary>
    /// 剩余的流动重量
    /// 初始化为floodWeight
    /// </summary>
    private int floodWeightRemain = 0;

    [SerializeField]
    private BuffCaster buffCaster;

    public override bool Create(GameObject prefab)
    {
        
        if (base.Create(prefab) == true)
        {
            // Each Create restores the full flood weight.
            floodWeightRemain = floodWeight;
            return true;
        }
        return false;
    }

    public override void Interact(BaseObject obj)
    {
        base.Interact(obj);

        if (buffCaster != null)
        {
            buffCaster.Cast(obj);
        }
     
    }

    public override bool doTurn()
    {
        if (base.doTurn() == true)
        {
            return true;
        }
        return false;
    }

    public virtual void Flood(ElementLiquid root)
    {       
        // Nothing flows while the remaining weight is zero or less, which is the case with the
        // default floodWeight of 0.
        if (floodWeightRemain <= 0)
        {
            return;
        }
        
        
        Level level = world.getLevel();
        int center = pos;
        int[] neighbourOffsets = level.getNeighbours8();
        for (int i = 0; i < neighbourOffsets.Length; ++i)
        {
            int c = center + neighbourOffsets[i];
            if (level.isCellValid(c) == true)
            {
                if (level.map[c].passable == true)
                {
                    Actor actor = world.findInCell<Actor>(c);
                    if (actor == null)
                    {
                        ElementLiquid next = world.findInCell<ElementLiquid>(c);
                        if (next == null)
                        {
                        }
                    }
                }
            }

        }
    }
    public override void save(ES2Writer writer)
    {
        base.save(writer);

        writer.Write(floodWeightRemain);


    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        // This must mirror the write order in save.
        floodWeightRemain = reader.Read<int>();


    }
}

/// <summary>
/// 屏幕上的火，每回合都会燃烧它的着火源，烧光后熄灭
/// </summary>
public class Fire : Element
{
    private FireSource source;
    /// <summary>
    /// This value is passed to the source on every burn call as the target temperature.
    /// </summary>
    private int temperature = 600;
    private void dieOut()
    {
        world.removeObjectByEvent(this);
        // The fire is removed from the world at once, but its sprite fades out over one second
        // before the object is despawned.
        spriteRenderer.DOFade(0, 1).OnComplete(() => {TrashMan.despawn(gameObject);});
    }

    public void lit(FireSource s)
    {
        this.source = s;
    }

    public override bool doTurn()
    {
        

        // A false return means the base turn expired and destroyed the element.
        if (base.doTurn() == false)
        {
            return false;
        }

        for (int i = 0; i < Level.NEIGHBOURS8.Length; ++i)
        {
            int c = pos + i;
            
            if(world.getLevel().isCellValid(c)){
            }                
        }
        

        // lit must have set source before the first turn.
        if (source.burn(temperature))
        {
            dieOut();
        }

        return true;
    }

} // class Fire

/// <summary>
/// 着火源，终究被烧光
/// </summary>
public class FireSource
{
    /// <summary>
    /// 燃料的数量
    /// </summary>
    private int fireMaterialAmount;
    
    /// <summary>
    /// 燃料的温度 燃烧之前的温度为0
    /// </summary>
    private int temperature;    
    
    /// <summary>
    /// The temperature at which fuel starts being consumed.
    /// </summary>
    private int firePoint = 3;


    /// <summary>
    /// 燃尽返回真
    /// </summary>
    /// <returns></returns>
    public bool burn(int fireTemperature, int amount = 1)
    {


        // Each call heats the fuel by amount until it reaches fireTemperature. For example,
        // starting at 0 with amount 1, the third call reaches firePoint 3 and burns the first unit
        // of fuel.
        if (temperature < fireTemperature)
        {
            temperature += amount;
        }

        bool flamingUp = temperature >= firePoint;

        if (flamingUp)
        {
            fireMaterialAmount -= amount;
        }
        // This is true only once the fuel is burning and the remaining amount is zero or below;
        // with 2 units of fuel, the fourth call returns true.
        return flamingUp && fireMaterialAmount <= 0;
    }
} // class FireSource
