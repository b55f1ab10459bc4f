// Size of an item container (chest, corpse, wood box, trashcan, grass): how many of the level's items it holds.
// The same sizes as ItemContainer.ContainerSize; Small, Mid and Big come first because MorgueRoom draws a
// corpse size as (ChestSize)Utils.randomChoose(75, 20, 5).
public enum ChestSize
{
    Small,
    Mid,
    Big,
    Grass,
    Trashcan
}
