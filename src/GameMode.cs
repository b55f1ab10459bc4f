/*
 * The kind of run. Simple runs save a checkpoint every third floor.
 */
public enum GameMode
{
    Simple = 0,
    Normal = 1,
}
