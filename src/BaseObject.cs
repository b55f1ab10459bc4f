/*
 * Root of every object that occupies a map cell: items, elements, traps and actors. It keeps the
 * object's cell, design, display name and entity id (ECSID, which ObjRef maps back to the object),
 * and saves them, after the turn data, together with the object's IComponentSaver components.
 */
using UnityEngine;

public class BaseObject : TurnBasedUnit
{
    public delegate void WillDestroyDelegate(BaseObject obj);

    // Raised when an object leaves the world: when it dies and when its game object is destroyed.
    public static event WillDestroyDelegate WillDestroy;

    protected World world;
    protected int pos = -1;
    protected ActorDesign design;

    private string ecsid = ObjRef.InvalidID;
    private string customDisplayName;
    private string prefabName = string.Empty;
    private ObjectCollision objCollision;

    // The name shown to the player; until one is given, the prefab's name for an object made from one, else the object's name.
    public string displayName
    {
        get { return !string.IsNullOrEmpty(customDisplayName) ? customDisplayName : string.IsNullOrEmpty(prefabName) ? name : prefabName; }
        set { customDisplayName = value; }
    }

    public string ECSID
    {
        get { return ecsid; }
    }

    public ActorDesign DesignData
    {
        get { return design; }
    }

    public ObjectCollision ObjCollision
    {
        get { return objCollision; }
    }

    protected virtual void Awake()
    {
        world = World.instance;
        objCollision = GetComponent<ObjectCollision>();
    }

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
    }

    void OnDestroy()
    {
        if (WillDestroy != null)
            WillDestroy(this);
    }

    public virtual bool initDesign(ActorDesign c)
    {
        if (c == null)
            return false;
        design = c;
        name = c.name;
        return true;
    }

    // Sets up a newly made object; an object made from a prefab under Resources/Prefabs/Actors
    // remembers the prefab's name, so the level save can make it again.
    public virtual bool Create(GameObject prefab = null)
    {
        if (prefab != null)
            SetPrefabName(prefab.name);
        CreateID();
        return true;
    }

    // Gives a new object a fresh id and registers it, so references made from now on find it.
    public virtual void CreateID()
    {
        ecsid = System.Guid.NewGuid().ToString("N");
        ObjRef.Add(ecsid, this);
    }

    public virtual void die(BaseObject killer)
    {
        if (WillDestroy != null)
            WillDestroy(this);
        Destroy(gameObject);
    }

    public virtual void interact(Actor src)
    {
    }

    public int getPos()
    {
        return pos;
    }

    // Moves the object to another cell of the world's map; the transform is left to the caller.
    public void setPos(int cell)
    {
        world.objectReleaseCell(this);
        pos = cell;
        world.objectOccupyCell(this);
    }

    public void setAndMoveToPos(int cell)
    {
        setPos(cell);
        transform.position = World.TileToWorldPos(cell);
    }

    public void SetPrefabName(string prefab)
    {
        prefabName = prefab;
    }

    public string getPrefabName()
    {
        return prefabName;
    }

    // Shown only while its cell is in the hero's sight.
    public void toggleVisibility()
    {
        Utils.setVisibility(gameObject, world.Visible(pos));
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);
        writer.Write(pos);
        writer.Write(ecsid);
        writer.Write(displayName);
        foreach (IComponentSaver saver in GetComponentsInChildren<IComponentSaver>(true))
        {
            saver.save(writer);
        }
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        pos = reader.Read<int>();
        transform.position = World.TileToWorldPos(pos);
        ecsid = reader.Read<string>();
        displayName = reader.Read<string>();
        foreach (IComponentSaver saver in GetComponentsInChildren<IComponentSaver>(true))
        {
            saver.load(reader);
        }
    }
}
