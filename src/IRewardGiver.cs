/*
 * Marks who can give a quest reward.
 */
public interface IRewardGiver
{
}
