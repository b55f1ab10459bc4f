/*
 * Bits of an object's collision mask: what may not share its cell.
 */
[System.Flags]
public enum CollisionType
{
    Actor = 1,
    Item = 2,
}
