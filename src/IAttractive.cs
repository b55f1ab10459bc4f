/*
 * Marks an object that draws every mob within reach.
 */
public interface IAttractive
{
}
