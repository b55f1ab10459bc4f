/*
 * The side a character fights for. Monster is the zombie side under the name the hero's disguise
 * looks for.
 */
public enum Camp
{
    Human,
    Zombie,
    Hybrid,
    NeutralFriendly,
    Monster = Zombie,
}
