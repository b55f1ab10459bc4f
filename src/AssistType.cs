/*
 * What the hero is given to start a restarted run with.
 */
public enum AssistType
{
    None,
    Weapons,
    Items,
}
