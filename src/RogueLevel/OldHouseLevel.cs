/*
 * Sets the old house floor type. Regular and special room counts grow with the tier
 * Design.getLevelTire gives for depth()-1. Each count is a base plus a weighted random pick, and
 * tiers 4, 5 and beyond share one table. The painter always adds grass and sparse floor
 * decoration, but adds water only when Tiles reports the outdoor tileset.
 */
using SC2D;
using UnityEngine;

using Random = RogueLevel.RandomExt;

namespace RogueLevel
{
	public class OldHouseLevel : RegularLevel
	{
		protected override int standardRooms()
		{
			switch (Design.getLevelTire(depth() - 1))
			{
				case 0: return 5 + Random.chances(new[] {4f, 2f, 1f});
				case 1: return 6 + Random.chances(new[] {4f, 2f, 2f});
				case 2: return 6 + Random.chances(new[] {2f, 3f, 3f, 1f});
				case 3: return 7 + Random.chances(new[] {4f, 3f, 2f, 1f});
                case 4:
                case 5:
                default: return 8 + Random.chances(new[] {3f, 2f, 1f});
			}
		}

		protected override int specialRooms()
		{
			switch (Design.getLevelTire(depth() - 1))
			{
                case 0: return 1 + Random.chances(new[] {4f, 4f, 2f});
                case 1: return 1 + Random.chances(new[] {3f, 4f, 3f});
                case 2: return 1 + Random.chances(new[] {2f, 4f, 4f});
                case 3: return 2 + Random.chances(new[] {2f, 1f});
				
                case 4:
                case 5:
                default: return 2 + Random.chances(new[] {1f, 1f});
			}
		}

		protected override Painter getPainter()
		{
			bool outTileset = Tiles.useOutDoorTileset();
			// Indoor floors get zero water chance and zero depth, so no water is painted.
			float waterChance = outTileset ? Random.Float( 0.2f, 0.4f ) : 0f;
			int waterDepth = outTileset ? 5 : 0;

			return new SewerPainter().setWater(waterChance, waterDepth).setGrass(0.20f, 4).setFloorDeco(0.03f);
		}

		protected virtual void createItems()
		{
			// --- do nothing
		}
	}
}
