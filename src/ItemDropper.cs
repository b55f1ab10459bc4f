/*
 * Plain record of a pending drop: a category, an item name and an amount, where an amount of zero
 * or less counts as empty. A null name is stored as the string "null", both in the constructor and
 * when saving, and save and load use the same field order.
 */
using UnityEngine;



public class ItemDropper 
{

    public ItemDropCategory category;
    protected string itemName = string.Empty;
    protected int amount = -1;

    public ItemDropper(ItemDropCategory c, string name, int num)
    {
        this.category = c;
        this.itemName = name == null ? "null" : name;
        this.amount = num;
    }

    public string ItemName { get { return itemName; }}
    public int Amount { get { return amount; } }
    public bool IsEmpty { get { return amount <= 0; } }

    public void save(ES2Writer writer)
    {
        writer.Write<ItemDropCategory>(category);
        writer.Write<string>(itemName == null ? "null" : itemName);
        writer.Write<int>(amount);
    }
    public void load(ES2Reader reader)
    {
        category = reader.Read<ItemDropCategory>();
        itemName = reader.Read<string>();
        amount = reader.Read<int>();
    }
}
