/*
 * Powerup that, when used on a Hero, changes the hero's infection by the infection field; any
 * other target gets only the log line and the pickup sound.
 */
using UnityEngine;

/*
传入这个, 当玩家使用时改变他对象的感染度
 */
public class BrainPowerup : PowerupItem
{
    //脑子的感染值
    public int infection = 20;

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void powerUpChar(Character ch)
    {
        if (ch is Hero)
        {
            (ch as Hero).changeInfection(infection);
        }
        Debug.Log("add ch rage");
        AudioManager.Instance.PlaySE("pickup_item");
    }
}
