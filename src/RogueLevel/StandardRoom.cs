/*
 * The ordinary rooms of a floor. Each has a size class that sets its size limits and its worth, and
 * can later be turned into a story room (a garden, a nest of Spitfires or Zombeetles, the Queen's
 * room) by RegularLevel.createMobs; a filled room gets no other mobs.
 */
using UnityEngine;

namespace RogueLevel
{
    public abstract class StandardRoom : Room
    {
        public RoomSizeCategory sizeCat = RoomSizeCategory.NORMAL;

        /// <summary>
        /// Weights of NORMAL, LARGE and GIANT for this kind of room.
        /// </summary>
        public virtual float[] sizeCatProbs()
        {
            return new float[] { 1, 0, 0 };
        }

        /// <summary>
        /// Draws a size class among those this room may have whose cost (roomValue - 1) fits within
        /// maxRoomValue. False when none fits.
        /// </summary>
        public bool setSizeCat(int maxRoomValue)
        {
            float[] probs = sizeCatProbs();
            for (int i = 0; i < probs.Length; i++)
            {
                if (RoomSizeCategory.values[i].roomValue - 1 > maxRoomValue)
                    probs[i] = 0;
            }
            int index = RandomExt.chances(probs);
            if (index == -1)
                return false;
            sizeCat = RoomSizeCategory.values[index];
            return true;
        }

        public override int minWidth()
        {
            return sizeCat.minDim;
        }

        public override int maxWidth()
        {
            return sizeCat.maxDim;
        }

        public override int minHeight()
        {
            return sizeCat.minDim;
        }

        public override int maxHeight()
        {
            return sizeCat.maxDim;
        }

        /// <summary>
        /// A new standard room of a kind drawn by the generator's weights: an empty room, a room with
        /// pillars or a ring room.
        /// </summary>
        public static StandardRoom createRoom(IGenerator g)
        {
            switch (RandomExt.chances(g.standardRoomChances()))
            {
                case 1:
                    return new PillarsRoom();
                case 2:
                    return new RingRoom();
                default:
                    return new EmptyRoom();
            }
        }

        /// <summary>
        /// Covers most of the floor with tall grass and the rest with grass.
        /// </summary>
        public bool fillAsGardenRoom(RegularLevel level)
        {
            foreach (Vector2INT p in getPoints(1))
            {
                int cell = level.point2Cell(p);
                if (level.getCellType(cell) == Tiles.EMPTY)
                    level.setCellType(cell, RandomExt.Float() < 0.7f ? Tiles.HIGH_GRASS : Tiles.GRASS, false);
            }
            return true;
        }

        public bool fillAsSpitfiresRoom(RegularLevel level)
        {
            return spawnGroup(level, "Spitfires", sizeCat.roomValue + RandomExt.IntRange(0, 2));
        }

        public bool fillAsZombeetlesRoom(RegularLevel level)
        {
            return spawnGroup(level, "Zombeetle", sizeCat.roomValue + RandomExt.IntRange(1, 3));
        }

        /// <summary>
        /// The Queen and a few of her eggs.
        /// </summary>
        public bool fillAsQueenRoom(RegularLevel level)
        {
            if (!spawnGroup(level, "Queen", 1))
                return false;
            fillAsEggsRoom(level);
            return true;
        }

        public override void save(ES2Writer writer)
        {
            base.save(writer);
            writer.Write(sizeCat.roomValue);
        }

        public override void load(ES2Reader reader)
        {
            base.load(reader);
            int value = reader.Read<int>();
            foreach (RoomSizeCategory c in RoomSizeCategory.values)
            {
                if (c.roomValue == value)
                    sizeCat = c;
            }
        }
    }
}
