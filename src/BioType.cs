/*
 * What a character's body is made of: it picks the blood it leaves and who can be infected.
 */
public enum BioType
{
    Human,
    Zombie,
    Animal,
    Plant,
    Insect,
    Robot,
}
