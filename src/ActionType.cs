/*
 * What the hero's current action does when he reaches its cell.
 */
public enum ActionType
{
    Move,
    Attack,
    Pickup,
    Interact,
    Throw,
}
