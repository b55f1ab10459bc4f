/*
 * The RL_RectUtils namespace that the room files import. The rectangle helpers the rooms use are
 * MyRect's and Painter's, so nothing in it is used by the code.
 */
namespace RL_RectUtils
{
}
