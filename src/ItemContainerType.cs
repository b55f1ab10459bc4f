// Row of LevelItemGenerator.ContainerCategoryChances used by a container (Grass and Trashcan keep the first row).
public enum ItemContainerType
{
    SmallChest,
    MidChest,
    BigChest
}
