/*
 * Shows an item's name and price on a shop button and enables the button only while the buyer's
 * gold covers the price. It listens to the static ShopUI.OnGoldChanged event from Awake until
 * OnDestroy, so a destroyed button is no longer called.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItemButton : MonoBehaviour
{
    public Image icon;
    public Text itemName;
    public Text itemCost;

    /// <summary>
    /// Stays 0 until setup runs, so a gold change before setup enables the button.
    /// </summary>
    private int cost = 0;

    void Awake()
    {
        ShopUI.OnGoldChanged += OnBuyerGoldChanged;
    }

    void OnDestroy()
    {
        ShopUI.OnGoldChanged -= OnBuyerGoldChanged;
    }

    public void setup(Item item)
    {
        cost = item.getItemDesign().cost;

        itemName.text = item.displayName;
        itemCost.text = "$" + item.getItemDesign().cost;
    }

    public void setup(ObjectDesc itemDesc)
    {
        cost = Design.Instance.getItemDesign(itemDesc.name).cost;

        itemName.text = itemDesc.name;
        itemCost.text = "$" + Design.Instance.getItemDesign(itemDesc.name).cost;
    }

    void OnBuyerGoldChanged(int buyerGold)
    {
        // Gold exactly equal to the cost counts as affordable.
        if (buyerGold < cost) {
            GetComponent<Button>().interactable = false;
        } else {
            GetComponent<Button>().interactable = true;
        }
    }
}
