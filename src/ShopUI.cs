/*
 * Shop window that lists goods from either a mob's bag or a vendor's sale list as prefab buttons
 * inside itemsPanel. Each Show overload rebuilds the buttons, opens the panel and refreshes the
 * gold label. Clicking a button attempts the purchase and destroys that button only when it
 * succeeds. After a purchase, the gold total is pushed to the main UI and to listeners of the
 * static OnGoldChanged event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopUI : MonoBehaviour
{
    public Text titleText;
    public GameObject itemButtonPrefab;
    public Button closeButton;
    public List<Item> itemList;
    public Text goldText;
    public GameObject itemsPanel;

    public delegate void OnGoldChangedDelegate(int gold);
    /// <summary>
    /// Static, so subscribers hear updates from any shop instance. It is raised on every
    /// updateGoldText call, whether or not gold changed.
    /// </summary>
    public static event OnGoldChangedDelegate OnGoldChanged;

    void Start()
    {
    }

    void Update()
    {
    }

    private void destroyAllItemButtons()
    {
        // Includes inactive children, so hidden buttons are removed too.
        Button[] bList = itemsPanel.transform.GetComponentsInChildren<Button>(true);
        for (int i = bList.Length - 1; i >= 0; i--) 
        {
            Destroy(bList[i].gameObject);
        }
    }

    public void Show(Mob mob)
    {
        destroyAllItemButtons();

        foreach (Item item in mob.getBagItems())
        {
            GameObject iconObject = Instantiate(itemButtonPrefab);
            iconObject.transform.SetParent(itemsPanel.transform, false);
            iconObject.GetComponent<ShopItemButton>().setup(item);
            Button button = iconObject.GetComponent<Button>();
            button.onClick.AddListener(() =>
            {
                if (buyItem(mob, item))
                {
                   // The lambda captured this button, so only the clicked entry disappears.
                   Destroy(button.gameObject);
                }
            });
        }
        gameObject.SetActive(true);
        titleText.text = mob.displayName;
        updateGoldText();
    }

    public void Show(InteractItemSeller vendor)
    {
        destroyAllItemButtons();
        foreach (ObjectDesc item in vendor.getItemsForSale())
        {
            // A stock entry with amount 3 yields three buttons sharing the same ObjectDesc, each
            // removed separately when bought.
            for (int i = 0; i < item.amount; i++)
            {
                GameObject iconObject = Instantiate(itemButtonPrefab);
                iconObject.transform.SetParent(itemsPanel.transform, false);
                iconObject.GetComponent<ShopItemButton>().setup(item);
                Button button = iconObject.GetComponent<Button>();
                button.onClick.AddListener(() =>
                {
                    if (buyItem(vendor, item))
                    {
                        Destroy(button.gameObject);
                    }
                });
            }
        }
        gameObject.SetActive(true);
        titleText.text = vendor.getDisplayName();
        updateGoldText();
    }

    private bool buyItem(InteractItemSeller owner, ObjectDesc item)
    {
        bool success = owner.sellItem(item, World.instance.getHero());
        if (success)
        {
            updateGoldText();
            World.instance.ui.updateGoldNum(World.instance.getHero().Gold);
            Debug.Log("buy item:" + item.name);
        }
        return success;
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// If the item no longer belongs to this mob, the purchase is refused without calling the mob.
    /// </summary>
    private bool buyItem(Mob owner, Item item)
    {
        bool buy = false;
        if (item.Owner == owner)
        {
            buy = owner.sellItemInBag(item,World.instance.getHero());
            if (buy) {
                updateGoldText();
                World.instance.ui.updateGoldNum(World.instance.getHero().Gold);
                Debug.Log("buy item:" + item.name);
            }
        }
        return buy;
    }

    private void updateGoldText()
    {
        int gold = World.instance.getHero().Gold;
        // Example: 120 gold displays as "$120".
        goldText.text = "$" + gold;

        if (OnGoldChanged != null)
        {
            OnGoldChanged(gold);
        }
    }
}
