/*
 * The SC2D namespace that GardenLevel and OldHouseLevel import. Nothing in it is used by the code.
 */
namespace SC2D
{
}
