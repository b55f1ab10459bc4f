/*
 * Bits of what draws a character, and of what an Attractive object gives off.
 */
[System.Flags]
public enum AttractType
{
    Light = 1,
    Sound = 2,
    HumanFood = 4,
    ZombieFood = 8,
    Energy = 16,
}
