using System.Collections.Generic;
using UnityEngine;

// Items of a level.
// Per tier (0..5): the drop lists of each ItemDropCategory ("item name:chance, ..." as in ItemDropList).
// Per level: the global item droppers. While the level is created, containers, high grass and mobs add the
// number of droppers they hold, each of a category drawn by their category chances; the level's items are then
// spread over those droppers, and a container, a cut high grass or a killed mob takes its droppers out.
public class LevelItemGenerator : MonoBehaviour
{
    // chances of each ItemDropCategory, one row per ItemContainerType
    // (the first row also serves high grass, grass and trashcans, the last one mobs)
    public static float[][] ContainerCategoryChances = new float[][] {
        //           Health  Powerup  Melee  Ranged  Armor  Bomb  Wand  Misc
        new float[] {  45,     8,     10,     2,      6,    14,    2,   13 },
        new float[] {  30,    14,     18,     5,     12,    10,    4,    7 },
        new float[] {  18,    18,     22,     8,     18,     7,    5,    4 },
    };

    static readonly string[] HealthPotionDrops = {
        "Beer:40, Fried Egg:25, Rotten Egg:20, Stout:15",
        "Beer:30, Stout:30, Rotten Egg:10, Expired Beer:10, First Aid Kit:20",
        "Stout:25, Ice Beer:25, Expired Beer:10, First Aid Kit:40",
        "Ice Beer:30, First Aid Kit:50, Medkit:20",
        "Ice Beer:20, First Aid Kit:40, Medkit:40",
        "First Aid Kit:30, Medkit:70",
    };
    static readonly string[] PowerupPotionDrops = {
        "Energy Drink:40, Adrenaline:40, Strange Brain:20",
        "Energy Drink:30, Adrenaline:30, Iron Skin Pill:20, Strange Brain:20",
        "Energy Drink:30, Adrenaline:30, Iron Skin Pill:20, Strange Brain:20",
        "Energy Drink:25, Adrenaline:25, Iron Skin Pill:25, Strange Brain:25",
        "Energy Drink:25, Adrenaline:25, Iron Skin Pill:25, Strange Brain:25",
        "Energy Drink:20, Adrenaline:20, Iron Skin Pill:30, Strange Brain:30",
    };
    static readonly string[] MeleeWeaponDrops = {
        "Beer Bottle:30, Kitchen Knife:30, Cleaver:25, Baseball Bat:10, Crowbar:5",
        "Cleaver:20, Baseball Bat:30, Crowbar:30, Machete:15, Fire Axe:5",
        "Crowbar:20, Machete:35, Fire Axe:35, Katana:10",
        "Fire Axe:20, Katana:40, Sledgehammer:35, Chainsaw:5",
        "Katana:20, Sledgehammer:30, Chainsaw:40, Electric Katana:10",
        "Sledgehammer:20, Chainsaw:40, Electric Katana:40",
    };
    static readonly string[] RangedWeaponDrops = {
        "Slingshot:100",
        "Slingshot:70, Crossbow:30",
        "Slingshot:30, Crossbow:60, Pistol:10",
        "Crossbow:50, Pistol:50",
        "Crossbow:30, Pistol:70",
        "Pistol:100",
    };
    static readonly string[] ArmorDrops = {
        "Cap:40, Leather Jacket:40, Sneakers:20",
        "Leather Jacket:25, Sneakers:25, Pot Lid:30, Motorcycle Helmet:20",
        "Pot Lid:20, Motorcycle Helmet:40, Riot Shield:20, Kevlar Vest:20",
        "Motorcycle Helmet:20, Riot Shield:35, Kevlar Vest:35, Combat Boots:10",
        "Riot Shield:25, Kevlar Vest:30, Combat Boots:35, Power Armor:10",
        "Kevlar Vest:20, Combat Boots:40, Power Armor:40",
    };
    static readonly string[] BombDrops = {
        "Trap:40, Molotov Cocktail:30, Glue:30",
        "Trap:25, Molotov Cocktail:25, Glue:20, Acid Bottle:15, Anesthetic:15",
        "Trap:15, Molotov Cocktail:20, Glue:10, Acid Bottle:20, Anesthetic:20, Bomb Plus:15",
        "Trap:15, Molotov Cocktail:15, Acid Bottle:20, Anesthetic:15, Bomb Plus:35",
        "Molotov Cocktail:10, Acid Bottle:25, Anesthetic:25, Bomb Plus:40",
        "Acid Bottle:25, Anesthetic:25, Bomb Plus:50",
    };
    static readonly string[] WandDrops = {
        "Freeze Ray:50, Thriller:50",
        "Freeze Ray:40, Thriller:30, Chaos Ray:30",
        "Freeze Ray:30, Thriller:20, Chaos Ray:30, Holographic Ray:20",
        "Freeze Ray:20, Chaos Ray:30, Holographic Ray:30, Death Ray:20",
        "Freeze Ray:20, Chaos Ray:25, Holographic Ray:25, Death Ray:30",
        "Chaos Ray:30, Holographic Ray:30, Death Ray:40",
    };
    static readonly string[] MiscItemDrops = {
        "Handbag:50, Zombie Makeup:20, Human Makeup:20, Scarecrow:10",
        "Handbag:40, Zombie Makeup:15, Human Makeup:15, Scarecrow:15, Parasite Toxin:15",
        "Handbag:30, Zombie Makeup:10, Human Makeup:10, Scarecrow:15, Parasite Toxin:15, Turret α:10, Turret β:10",
        "Handbag:25, Zombie Makeup:10, Human Makeup:10, Scarecrow:10, Parasite Toxin:15, Turret α:10, Turret β:10, Turret γ:10",
        "Handbag:20, Zombie Makeup:10, Human Makeup:10, Scarecrow:10, Parasite Toxin:15, Turret α:10, Turret β:10, Turret γ:10, Turret δ:5",
        "Handbag:20, Zombie Makeup:10, Human Makeup:10, Scarecrow:10, Parasite Toxin:10, Turret α:10, Turret β:10, Turret γ:10, Turret δ:10",
    };
    static readonly string[] ChipDrops = {
        "Basic Chip:100",
        "Basic Chip:80, Advanced Chip:20",
        "Basic Chip:40, Advanced Chip:60",
        "Advanced Chip:80, Quantum Chip:20",
        "Advanced Chip:40, Quantum Chip:60",
        "Quantum Chip:100",
    };
    // in ItemDropCategory order
    static readonly string[][] CategoryDrops = {
        HealthPotionDrops, PowerupPotionDrops, MeleeWeaponDrops, RangedWeaponDrops,
        ArmorDrops, BombDrops, WandDrops, MiscItemDrops,
    };

    // number of the level's global items, and of the serums lying on its ground, per level
    static readonly int[] GlobalItemsPerLevel = { 6, 7, 7, 8, 8, 9, 9, 10, 10, 10, 11, 11, 11, 12, 12, 12, 13, 13 };
    static readonly int[] SerumsPerLevel = { 1, 1, 1, 1, 1, 1, 2, 1, 1, 2, 1, 1, 2, 2, 1, 2, 2, 2 };
    static readonly int[] SmallSerumsPerLevel = { 1, 1, 2, 1, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2 };

    // local drops of a container, in ChestSize order (Small, Mid, Big, Grass, Trashcan)
    static readonly float[] ChestGoldChances = { 0.5f, 0.7f, 1f, 0.1f, 0.3f };
    static readonly Gold.AmountType[] ChestGoldAmounts = {
        Gold.AmountType.small, Gold.AmountType.mid, Gold.AmountType.big, Gold.AmountType.small, Gold.AmountType.small
    };
    static readonly float[] ChestItemChances = { 0.2f, 0.4f, 0.7f, 0.05f, 0.2f };
    static readonly ItemContainerType[] ChestContainerTypes = {
        ItemContainerType.SmallChest, ItemContainerType.MidChest, ItemContainerType.BigChest,
        ItemContainerType.SmallChest, ItemContainerType.SmallChest
    };

    // built from the tables above when first asked for (ItemDropList reads the item designs)
    static ItemDropList[][] categoryDropLists;
    static ItemDropList[] chipDropLists;

    // droppers added while the level is created, and the level's droppers
    List<ItemDropCategory> addedDroppers = new List<ItemDropCategory>();
    List<ItemDropper> droppers = new List<ItemDropper>();

    #region drop lists
    static ItemDropList[] createTierLists(string[] drops)
    {
        ItemDropList[] lists = new ItemDropList[drops.Length];
        for (int i = 0; i < drops.Length; i++)
        {
            lists[i] = new ItemDropList(drops[i]);
        }
        return lists;
    }

    static void createDropLists()
    {
        if (categoryDropLists != null)
        {
            return;
        }
        Design.Instance.init();
        ItemDropList[][] lists = new ItemDropList[CategoryDrops.Length][];
        for (int i = 0; i < CategoryDrops.Length; i++)
        {
            lists[i] = createTierLists(CategoryDrops[i]);
        }
        chipDropLists = createTierLists(ChipDrops);
        categoryDropLists = lists;
    }

    static ItemDropList[] getTierLists(ItemDropCategory category)
    {
        createDropLists();
        return categoryDropLists[(int)category];
    }

    static ItemDropList getDropList(ItemDropCategory category, int tier)
    {
        return getTierLists(category)[Mathf.Clamp(tier, 0, Design.MaxTire)];
    }

    public static ItemDropList[] healthPotionsPerTire
    {
        get { return getTierLists(ItemDropCategory.HealthPotion); }
    }

    public static ItemDropList getHealthPotionDropList(int tier)
    {
        return getDropList(ItemDropCategory.HealthPotion, tier);
    }

    public static ItemDropList getPowerupPotionDropList(int tier)
    {
        return getDropList(ItemDropCategory.PowerupPotion, tier);
    }

    public static ItemDropList getMeleeWeaponDropList(int tier)
    {
        return getDropList(ItemDropCategory.MeleeWeapon, tier);
    }

    public static ItemDropList getArmorDropList(int tier)
    {
        return getDropList(ItemDropCategory.Armor, tier);
    }

    public static ItemDropList getBombDropList(int tier)
    {
        return getDropList(ItemDropCategory.Bomb, tier);
    }

    public static string dropPowerupPotion(int tier)
    {
        return getPowerupPotionDropList(tier).dropOne(1f);
    }

    public static string dropChip(int tier)
    {
        createDropLists();
        return chipDropLists[Mathf.Clamp(tier, 0, Design.MaxTire)].dropOne(1f);
    }

    // a melee or ranged weapon from the tier's lists, of an item tier between minTier and maxTier
    public static string dropWeapon(int tier, int minTier, int maxTier)
    {
        ItemDropList weapons = new ItemDropList();
        weapons.Add(getMeleeWeaponDropList(tier));
        weapons.Add(getDropList(ItemDropCategory.RangedWeapon, tier));
        ItemDropRate weapon = weapons.dropOne(1f, minTier, maxTier);
        return weapon == null ? null : weapon.itemName;
    }

    public static string getRandomPotionTypeName(int tier)
    {
        return getHealthPotionDropList(tier).dropOne(1f);
    }
    #endregion

    #region drops
    static Item dropItem(string itemName, int amount, int cell, BaseObject ignore)
    {
        Item item = World.instance.createItemInCell(itemName, cell, amount);
        item.dropAround(cell, false, true, ignore);
        return item;
    }

    // one item of the tier, of a category drawn by the chances
    static Item dropRandomItem(float[] categoryChances, int tier, int cell, BaseObject ignore)
    {
        ItemDropCategory category = (ItemDropCategory)RandomExt.chances(categoryChances);
        string itemName = getDropList(category, tier).dropOne(1f);
        if (itemName == null)
        {
            return null;
        }
        return dropItem(itemName, 1, cell, ignore);
    }

    // with the chance, drops a random item of the current tier around the cell; null when nothing dropped
    public static Item tryToDropRandom(int cell, float chance, Item ignore)
    {
        if (RandomExt.Float() >= chance)
        {
            return null;
        }
        return dropRandomItem(ContainerCategoryChances[(int)ItemContainerType.SmallChest], Design.CurrentTire(), cell, ignore);
    }

    // local drops of a container: gold and an item, with chances by its size
    public void chestDropRandomItems(ChestSize size, int tier, int cell, BaseObject ignore)
    {
        int s = (int)size;
        if (RandomExt.Float() < ChestGoldChances[s])
        {
            Gold gold = World.instance.createItemInCell(Design.GoldName, cell) as Gold;
            gold.setAmountType(null, ChestGoldAmounts[s]);
            gold.dropAround(cell, false, true, ignore);
        }
        if (RandomExt.Float() < ChestItemChances[s])
        {
            dropRandomItem(ContainerCategoryChances[(int)ChestContainerTypes[s]], tier, cell, ignore);
        }
    }

    // the container's droppers out of the level's global list
    public void chestDropFromGloalList(float[] chances, int tier, int num, int cell, BaseObject ignore)
    {
        for (int i = 0; i < num; i++)
        {
            dropDropper(takeDropper(chances), cell, ignore);
        }
    }

    // a killed mob: its droppers out of the global list, and with the chance an item of a tier higher by quality
    public void mobDropRandomItems(int quality, int tier, int cell, float chance, BaseObject exclude)
    {
        float[] chances = ContainerCategoryChances[(int)ItemContainerType.BigChest];
        chestDropFromGloalList(chances, tier, Design.GlobalItemDropPerMob, cell, exclude);
        if (RandomExt.Float() < chance)
        {
            dropRandomItem(chances, tier + quality, cell, exclude);
        }
    }

    // a cut high grass: one dropper out of the global list (null when none is left)
    public ItemDropper highGrassDrop()
    {
        return takeDropper(ContainerCategoryChances[(int)ItemContainerType.SmallChest]);
    }

    void dropDropper(ItemDropper dropper, int cell, BaseObject ignore)
    {
        if (dropper != null && !dropper.IsEmpty)
        {
            dropItem(dropper.ItemName, dropper.Amount, cell, ignore);
        }
    }
    #endregion

    #region global droppers
    public void startAddingGlobalDroppers(int levelIndex)
    {
        addedDroppers.Clear();
        droppers.Clear();
    }

    public void addTotalDropperNum(float[] categoryChances, int num)
    {
        for (int i = 0; i < num; i++)
        {
            addedDroppers.Add((ItemDropCategory)RandomExt.chances(categoryChances));
        }
    }

    // spreads the level's items over the added droppers; the others stay empty
    public void endAddingGlobalDropperList(int levelIndex)
    {
        int tier = Design.getLevelTire(levelIndex);
        int itemNum = Mathf.Min(GlobalItemsPerLevel[Mathf.Clamp(levelIndex, 0, GlobalItemsPerLevel.Length - 1)], addedDroppers.Count);
        RandomExt.shuffle(addedDroppers);
        for (int i = 0; i < addedDroppers.Count; i++)
        {
            string itemName = i < itemNum ? getDropList(addedDroppers[i], tier).dropOne(1f) : null;
            droppers.Add(new ItemDropper(addedDroppers[i], itemName, itemName == null ? 0 : 1));
        }
        addedDroppers.Clear();
        Debug.Log("Global droppers:" + droppers.Count + " items:" + itemNum);
    }

    // takes out a dropper of a category drawn by the chances, or any dropper when none of it is left
    ItemDropper takeDropper(float[] chances)
    {
        if (droppers.Count == 0)
        {
            return null;
        }
        ItemDropCategory category = (ItemDropCategory)RandomExt.chances(chances);
        List<int> indexes = new List<int>();
        for (int i = 0; i < droppers.Count; i++)
        {
            if (droppers[i].category == category)
            {
                indexes.Add(i);
            }
        }
        int index = indexes.Count > 0 ? indexes[RandomExt.Int(indexes.Count)] : RandomExt.Int(droppers.Count);
        ItemDropper dropper = droppers[index];
        droppers.RemoveAt(index);
        return dropper;
    }

    public int getSerumsOnGround(int levelIndex)
    {
        return SerumsPerLevel[Mathf.Clamp(levelIndex, 0, SerumsPerLevel.Length - 1)];
    }

    public int getSmallSerumsOnGround(int levelIndex)
    {
        return SmallSerumsPerLevel[Mathf.Clamp(levelIndex, 0, SmallSerumsPerLevel.Length - 1)];
    }
    #endregion

    #region save and load
    public void save(ES2Writer writer)
    {
        writer.Write(droppers.Count);
        for (int i = 0; i < droppers.Count; i++)
        {
            droppers[i].save(writer);
        }
    }

    public void load(ES2Reader reader)
    {
        droppers.Clear();
        int num = reader.Read<int>();
        for (int i = 0; i < num; i++)
        {
            ItemDropper dropper = new ItemDropper(ItemDropCategory.HealthPotion, null, 0);
            dropper.load(reader);
            droppers.Add(dropper);
        }
    }
    #endregion
}
