/*
 * Interactable that opens the trade UI for itself and sells from a serialized list of item
 * descriptions. sellItem checks the buyer's gold against the item design's cost, lowers the listed
 * amount, charges the gold and creates one new item in the buyer's bag. The list is persisted as a
 * count followed by each entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;



public class InteractItemSeller : Interactable {

    [SerializeField]
    protected List<ObjectDesc> itemsForSale = new List<ObjectDesc>();

	public override void Interact(BaseObject src)
	{
        World.instance.ui.showTradeWith(this);
    }

    public void addItemsForSale(List<ObjectDesc> list)
    {
        itemsForSale.AddRange(list);
    }
    public List<ObjectDesc> getItemsForSale()
    {
        return itemsForSale;
    }
    public string getDisplayName()
    {
        return GetComponent<BaseObject>().displayName;
    }

    public bool sellItem(ObjectDesc item, Character toChar)
    {
        Hero buyer = toChar as Hero;
        ItemDesign design = SingletonMonoBehaviour<Design>.Instance.getItemDesign(item.name);
        // Having exactly enough gold is enough; e.g. 50 gold buys an item costing 50.
        if (buyer.Gold < design.cost)
            return false;

        item.amount--;

        buyer.spendGold(design.cost);
        World.instance.createItemInCharBag(design.name, buyer, 1);

        return true;
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);

        writer.Write(itemsForSale.Count);
        foreach (ObjectDesc desc in itemsForSale)
        {
            writer.Write(desc);
        }
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);

        int listCount = reader.Read<int>();
        // Cleared before reading so the loaded entries replace the serialized defaults.
        itemsForSale.Clear();
        for (int i = 0; i < listCount; i++)
        {
            ObjectDesc item = reader.Read<ObjectDesc>();
            itemsForSale.Add(item);
        }
    }
}
