/*
 * A component whose state is saved and loaded with the object it belongs to.
 */
public interface IComponentSaver
{
    void save(ES2Writer writer);
    void load(ES2Reader reader);
}
