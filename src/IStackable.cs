/*
 * Marks an item whose copies stack into one bag slot.
 */
public interface IStackable
{
}
