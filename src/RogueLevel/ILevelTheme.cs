/*
 * What painters and rooms need from the level they paint into. Cells are indexed row by row
 * (x + y * width()). Level implements it.
 */
namespace RogueLevel
{
    public interface ILevelTheme
    {
        int width();
        int height();
        void setSize(int w, int h);
        int point2Cell(Vector2INT p);

        void setCellType(int cell, int type, bool createRandomVisual);
        int getCellType(int cell);

        void setEntrance(int cell);
        int getEntrance();
        void setExit(int cell);
        int getExit();
        void addDoor(Door d);

        bool hasItem(int cell);
        bool hasBaseObj(int cell);
        bool hasDoorAtNeighbour8(Vector2INT p);
        int neighbour8EmptyCellCount(Vector2INT p);

        void addSpecialItemToSpawn(string itemName);
        Item createItemInCell(string itemName, int cell, int amount);
    }
}
