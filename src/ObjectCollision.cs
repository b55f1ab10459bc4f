/*
 * Holds a bit mask of collision types that is saved and loaded with the object.
 */
using UnityEngine;

public class ObjectCollision : MonoBehaviour, IComponentSaver {
    [SerializeField, EnumFlag]
    protected CollisionType collsionMask;

    /// <summary>
    /// True when any bit of t is also set in this object's mask.
    /// </summary>
    public bool CollideWith(CollisionType t) {
        return (collsionMask & t) != 0;
    }

    public bool CollideWith(ObjectCollision other) {
        return CollideWith(other.collsionMask);
    }

    public void save(ES2Writer writer) {
        writer.Write<CollisionType>(collsionMask);
    }

    public void load(ES2Reader reader) {
        collsionMask = reader.Read<CollisionType>();
    }
}
