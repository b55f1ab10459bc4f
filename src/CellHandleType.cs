/*
 * What the hero's next tapped cell is for: a plain move, or the target of a throw or a cast.
 */
public enum CellHandleType
{
    None,
    Throw,
    Cast,
}
