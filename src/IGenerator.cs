/*
 * What the level builder asks of the world while it makes a level.
 */
public interface IGenerator
{
    T findInCell<T>(int cell) where T : BaseObject;
    float[] standardRoomChances();
    float[] connectionRoomChances();
    int mobNumToSpawn();
    int humanCampChance();
    int zombieCampChance();
    Mob spawnMob(int cell, Camp camp);
    bool useLinearBuilder();
}
