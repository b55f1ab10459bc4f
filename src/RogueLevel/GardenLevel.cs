/*
 * Sets the garden floor type: room counts are a base plus a weighted random pick, and the painter
 * adds water, grass and light floor decoration.
 */
using SC2D;
using UnityEngine;

using Random = RogueLevel.RandomExt;

namespace RogueLevel
{
	public class GardenLevel : RegularLevel
	{
		
		protected override int standardRooms()
		{
			return 6 + Random.chances(new[] { 4f, 2f, 1f });
		}

		protected override int specialRooms()
		{
			return 1 + Random.chances(new[] { 4f, 4f, 2f });
		}

		protected override Painter getPainter()
		{
			return new SewerPainter().setWater(0.30f, 5).setGrass(0.20f, 4).setFloorDeco(0.03f);
		}

		protected virtual void createItems()
		{
			// --- do nothing
		}
	}
}
