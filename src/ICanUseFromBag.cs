/*
 * Marks an item that can be used straight from the bag.
 */
public interface ICanUseFromBag
{
}
