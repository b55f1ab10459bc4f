/*
 * Moves a fixed amount of one item type from the giver to the hero; both values come from the
 * prefab and are not saved.
 */
using UnityEngine;


public class RewardItem : QuestReward {
    public string itemTypeName;
    public int amount;

    public override void Reward(IRewardGiver giver)
    {
        World.instance.giveItem(giver as Character, World.instance.getHero(), itemTypeName, amount);
        Debug.Log("reward hero with " + itemTypeName + " " + amount);
    }
}
