/*
 * Serializable data classes describe generated units. ActorDesign holds a name, sprite key and
 * description, plus a virtual Validate that subclasses override. CharDesign adds level, health,
 * view, speed and body types. MobDesign and PetDesign each add combat fields on top of CharDesign.
 * MobDesign also derives its bounty and hire price from its gold value.
 */
using UnityEngine;

[System.Serializable]
/// <summary>
/// 机器生成的文本单位都需要一个数据结构来描述
/// </summary>
public class ActorDesign
{
    public string name;
    public string sprite;
    /// <summary>
    /// 说明文字
    /// </summary>
    public string desc;

    public ActorDesign()
    {        
    }

    /// <summary>
    /// 检查文件是否合法
    /// 返回值为真时合法
    /// 否则为非法
    /// </summary>
    /// <returns></returns>
    public virtual bool Validate()
    {
        // The base check accepts every design; overrides call it first and add their own checks.
        return true;
    }
}

[System.Serializable]
public class CharDesign : ActorDesign
{
    public string nameType;
    public int lvl;
    public int hp;
    /// <summary>
    /// 视野
    /// </summary>
    public int viewDistance;
    /// <summary>
    /// 移动速度
    /// </summary>
    public float moveSpeed;
    /// <summary>
    /// 攻速
    /// </summary>
    public float attackSpeed;
    /// <summary>
    /// 生物类型 = 机器人、动物、嗑药的人...
    /// </summary>
    public string bioType;
    /// <summary>
    /// 血液类型，可以用来确定是否输液
    /// </summary>
    public string bloodType;

}

[System.Serializable]
public class DestroyableObjDesign : ActorDesign
{
    int maxHP;
    public DestroyableObjDesign() { }
}

[System.Serializable]
public class MobDesign:CharDesign
{
    /// <summary>
    /// 进攻值
    /// </summary>
    public int attackBonus;
    public int AC;
    
    public string ai;
    public int attackRange;
    public string bullet;
    public int exp;
    public int gold;

    
    
    /// <summary>
    /// 掉落的列表的类型
    /// </summary>
    public string dropList;
    public string otherForm;
    public string camp;


    
    /// <summary>
    /// 敌人在发现玩家时说什么
    /// 不支持带变量，名字将从玩家的中文名抽取
    /// </summary>
    public string alertSpeech;
    
    /// <summary>
    /// 敌人在转身向玩家靠近时说什么
    /// 不支持带变量，名字将从玩家的中文名抽取
    /// </summary>
    public string turnSpeech;

    public int Bounty
    {
        get
        {
            // Ten times the gold value, so gold 5 gives a bounty of 50.
            return gold * 10;
        }
    }

    public int HirePrice
    {
        get
        {
            // Four times the gold value, so gold 5 gives a hire price of 20.
            return gold * 4;
        }
    }

    /// <summary>
    /// Returns true in every case; when the base check passes, it also builds an ItemDropList from
    /// the dropList string.
    /// </summary>
    public override bool Validate()
    {
        if (base.Validate())
        {
            ItemDropList droplist = new ItemDropList(dropList);
        }
        return true;
    }
}

[System.Serializable]
public class PetDesign : CharDesign
{
    public int attackBonus;
    public int AC;

    public string ai;
    public int attackRange;
    public string bullet;

}
