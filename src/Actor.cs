/*
 * An object that acts on its own turns: the base of every character.
 */
public class Actor : BaseObject
{
    // Takes the actor out of the world with none of the effects of a death (no blood, kill count
    // or drops), as for a hologram, a replica or an expired corpse.
    protected void actorDie()
    {
        base.die(null);
    }
}
