/*
 * Loot container for chest, grass and trash-can objects. Create picks how many global items it
 * holds from its size and registers that count with the level item generator. Start hooks item
 * dropping both to the InteractOpenable open event and to the Damageable death event. Dropping
 * scatters hand-placed special items first, then size- and tier-based local random items, then
 * global items by category chance, around the container's cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ItemContainer : MonoBehaviour, IComponentSaver {
    // Container type
    public enum ContainerSize
    {
        Grass,
        Small,
        Mid,
        Big,
        Trashcan
    }
    [SerializeField]
    protected ChestSize size;

    // Spawner
    int globalItemNum;

    // Data
    InteractOpenable interactOpenable;
    BaseObject baseObject;
    /// <summary>
    /// Indexes LevelItemGenerator.ContainerCategoryChances in Create and dropItems; only Small, Mid
    /// and Big set it.
    /// </summary>
    ItemContainerType containerType;
    /// <summary>
    /// Special items added through addSpecialItem; they are dropped first when the container opens
    /// or dies.
    /// </summary>
    protected List<Item> itemList = new List<Item>();

	// Use this for initialization
	void Start () {
        baseObject = GetComponent<BaseObject>();
        interactOpenable = GetComponent<InteractOpenable>();

        // A container without InteractOpenable or Damageable simply lacks that drop trigger.
        if (interactOpenable)
        {
            interactOpenable.OnInteract += OnOpened;
        }

        Damageable damageable = GetComponent<Damageable>();
        if (damageable)
        {
            damageable.WillDie += dropItems;
        }
	}

    /// <summary>
    /// Replaces the serialized size and then runs the same setup.
    /// </summary>
    public void Create(ChestSize s)
    {
        this.size = s;
        Create();
    
    }
	/// <summary>
	/// For Grass and Trashcan containerType keeps its existing value, so their global count is
	/// registered under that category.
	/// </summary>
	public void Create()
	{
        // Initiate Spawner
        switch (size)
        {
            case ChestSize.Grass:
                globalItemNum = Design.globalItemNumForGrass();
                break;
            case ChestSize.Trashcan:
                globalItemNum = Design.globalItemNumForTrashcan();
                break;
            case ChestSize.Small:
                globalItemNum = Design.globalItemNumForSmallChest();
                containerType = ItemContainerType.SmallChest;
                break;
            case ChestSize.Mid:
                globalItemNum = Design.globalItemNumForMidChest();
                containerType = ItemContainerType.MidChest;
                break;
            case ChestSize.Big:
                globalItemNum = Design.globalItemNumForBigChest();
                containerType = ItemContainerType.BigChest;
                break;
        }
        // Add records into global records
        World.instance.itemGenerator.addTotalDropperNum(LevelItemGenerator.ContainerCategoryChances[(int)containerType], globalItemNum);
	}

    bool OnOpened(BaseObject src)
    {
        dropItems();
        return true;
    }

    public void addSpecialItem(string itemName, int amount)
    {
        int pos = baseObject.getPos();
        Item item = World.instance.createItemInCell(itemName, pos, amount);
        // Created in the container's cell, passed to onIntoChest, and remembered so it can be
        // dropped later.
        item.onIntoChest(pos);

        itemList.Add(item);
    }

    private void dropItems()
    {
        int pos = baseObject.getPos();

        // The container is ignored when placing drops only if it has no InteractOpenable or will
        // be destroyed after opening; a persistent openable passes null instead.
        BaseObject ignoreObj = baseObject;
        if (interactOpenable != null)
        {
            ignoreObj = interactOpenable.WillDestroyAfterOpen() ? ignoreObj : null;
        }

        // desc specified items
        foreach (Item item in itemList)
        {
            item.dropAround(pos, false, true, ignoreObj);
        }
        //Drop Local Items with propability depend on area
        int tier = Design.CurrentTire();
        // The same tier is passed to both random drop passes.
        World.instance.itemGenerator.chestDropRandomItems(size, tier, pos, ignoreObj);
        
        Debug.Log("open container of size " + this.size);

        // drop Global items with propability depend on tier
        var chances = LevelItemGenerator.ContainerCategoryChances[(int)containerType];
        World.instance.itemGenerator.chestDropFromGloalList(chances, tier, globalItemNum, pos, ignoreObj);
    }

    public void save(ES2Writer writer)
    {
        writer.Write(globalItemNum);
        writer.Write(containerType);

        // Special items are saved by design name and amount and rebuilt on load through
        // addSpecialItem.
        writer.Write(itemList.Count);
        for (int i = 0; i < itemList.Count; i++)
        {
            writer.Write(itemList[i].getItemDesign().name);
            writer.Write(itemList[i].Amount);
        }
    }
    public void load(ES2Reader reader)
    {
        globalItemNum = reader.Read<int>();
        containerType = reader.Read<ItemContainerType>();

        int listCount = reader.Read<int>();
        for (int i = 0; i < listCount; i++)
        {
            string itemName = reader.Read<string>();
            int amount = reader.Read<int>();

            // Rebuilding uses baseObject for the cell, so Start must already have run when load is
            // called.
            addSpecialItem(itemName, amount);
        }
    }
}
