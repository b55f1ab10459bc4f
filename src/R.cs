/*
 * Shared game constants.
 */
public static class R
{
    // The time of one turn.
    public const int TIME_UNIT = 1000;
}
