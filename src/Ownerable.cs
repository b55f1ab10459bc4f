/*
 * Exposes an owner reference read-only; save and load write and read nothing.
 */
using UnityEngine;

public class Ownerable : MonoBehaviour, IComponentSaver {
    BaseObject owner;

    public BaseObject Owner {
        get { return owner; }
    }

    public void load(ES2Reader reader) {
    }

    public void save(ES2Writer writer) {
    }
}
