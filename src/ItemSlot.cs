/*
 * One bag or equipment cell. It shows an item's sprite and a count or durability label, mirrors
 * both into an optional thumb, and opens a modal of actions when clicked. putItem fills bag cells
 * and putEquipedEquipment fills worn-gear cells. Each rebinds the click handler and subscribes to
 * durability changes so the label refreshes live, and clearItem removes that subscription and
 * blanks the display. A shortcut slot can skip the modal and go straight to choosing a target
 * cell.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemSlot : MonoBehaviour
{
    /// <summary>
    /// Optional mirror of this slot. Every use is null-checked, and equipment below 50% durability
    /// makes it visible.
    /// </summary>
    [SerializeField]
    protected ItemSlotThumb thumb;
    /// <summary>
    /// Item currently displayed; null after clearItem.
    /// </summary>
    protected Item currentItem;

    public Text slotText;
    public Image buttonImage;
    public Button button;
    /// <summary>
    /// When true, showItemDetail may bypass the modal and go directly to cell targeting.
    /// </summary>
    public bool isShortcutSlot;

    void Awake()
    {
        slotText.text = string.Empty;
    }

    public Item clear()
    {
        return null;
    }

    /// <summary>
    /// Stackables show their amount, and other non-equipment items get an empty white label.
    /// Equipment shows durability as a rounded percentage: red below 25, orange below 50, yellow
    /// below 75, white otherwise. Example: 0.42 from getDurabilityPercentage rounds to 42, shows
    /// "42%" in orange, and the thumb is shown because 42 is under 50.
    /// </summary>
    private void updateSlotText()
    {
        string s = string.Empty;
        Color c = Color.white;
        if (currentItem is IStackable)
        {
            s = string.Empty + currentItem.Amount;
        }
        else if (currentItem is Equipment)
        {
            int durability = Mathf.RoundToInt(((Equipment)currentItem).getDurabilityPercentage() * 100);
            s = durability + "%";

            if (durability < 25)
            {
                c = GameColors.uiRed;
            }
            else if (durability < 50)
            {
                c = GameColors.uiOrange;
            }
            else if (durability < 75)
            {
                c = GameColors.uiYellow;
            }

            if (thumb != null)
            {
                if (durability < 50)
                {
                    thumb.show();
                }
                else
                {
                    thumb.hide();
                }
            }
        }
        slotText.text = s;
        slotText.color = c;

        if (thumb != null)
        {
            thumb.updateSlotText(s , c);
        }
    }

    /// <summary>
    /// Reads the sprite from currentItem, so callers must set currentItem before calling this.
    /// </summary>
    private void updateButtonImage()
    {
        if (buttonImage)
        {
            buttonImage.enabled = true;
            buttonImage.sprite = currentItem.getSpriteRenderer().sprite;
        }
        if (thumb != null)
        {
            thumb.updateButtonImage(currentItem.getSpriteRenderer().sprite);
        }
    }

    /// <summary>
    /// RemoveAllListeners keeps only one click handler per button. The new handler captures the
    /// item and mode passed in here.
    /// </summary>
    public void putItem(Item item, bool isShortcutMode)
    {
        currentItem = item; 
        updateSlotText();
        updateButtonImage();
        if (button)
        {
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                showItemDetail(item, isShortcutMode);
            });
        }
        if (currentItem is Equipment)
        {
            ((Equipment)currentItem).OnDurabilityChanged += OnDurabilityChanged;
        }
    }

    public void clearItem()
    {
        // The subscription is removed before currentItem is nulled; otherwise the old equipment
        // would keep refreshing this slot's label after clearing.
        if (currentItem is Equipment)
        {
            ((Equipment)currentItem).OnDurabilityChanged -= OnDurabilityChanged;
        }
        currentItem = null;
        slotText.text = string.Empty;
        if (buttonImage)
        {
            buttonImage.enabled = false;
        }
        if (button)
        {
            button.onClick.RemoveAllListeners();
        }
        if (thumb != null)
        {
            thumb.clearItem();
        }
    }

    /// <summary>
    /// numOfChoices counts the primary action (cast, equip or use, at most one) plus throw. So it
    /// equals 1 only when the item has no primary action.
    /// </summary>
    public void showItemDetail(Item item, bool isShortcutMode)
    {
        BagUI.playOkSound();

        int numOfChoices = 0;

        ModalPanelDetails mpd = new ModalPanelDetails();
        mpd.title = item.displayName;
        mpd.iconImage = item.getSpriteRenderer().sprite;
        mpd.question = item.getFullDesc();
        if (item is Wand)
        {
            numOfChoices++;
            mpd.button1Details = new EventButtonDetails();
            mpd.button1Details.buttonTheme = ModalDialogueChoiceButton.ButtonTheme.Cast;
            // The cast button is still shown when the wand cannot cast, but it is disabled.
            mpd.button1Details.action = delegate { World.instance.ui.closeBagPanel(); BagUI.chooseCell(item, "Choose where to cast", CellHandleType.Cast, false); };
            mpd.button1Details.interactable = ((Wand)item).canCast();
        }
        else if (item is Equipment)
        {
            numOfChoices++;
            mpd.iconBgImage = null;
            mpd.button1Details = new EventButtonDetails();
            mpd.button1Details.buttonTheme = ModalDialogueChoiceButton.ButtonTheme.Equip;
            mpd.button1Details.action = delegate {
                // Equip and use do nothing once the hero has finished its turn.
                if (!isInHerosTurn()) return;
                ((Equipment)item).equipFromBag(); 
            };
        }
        else if (item is ICanUseFromBag)
        {
            numOfChoices++;
            mpd.button1Details = new EventButtonDetails();
            mpd.button1Details.buttonTheme = ModalDialogueChoiceButton.ButtonTheme.Use;
            mpd.button1Details.action = delegate {
                if (!isInHerosTurn()) return;
                item.use(item.Owner, World.instance.getHero());
                World.instance.getHero().onItemInBagUsed();
                World.instance.updateHeroBagSlots();
            };
        }

        numOfChoices++;
        // In a shortcut slot, an item whose only option is throw goes straight to throw targeting,
        // and a wand goes straight to cast targeting, both passing true as the last argument. No
        // modal is built in either case.
        if (isShortcutSlot && numOfChoices == 1)
        {
            World.instance.ui.closeBagPanel(); BagUI.chooseCell(item, "Choose where to throw", CellHandleType.Throw, true);
            return;
        }
        else if(isShortcutSlot && (item is Wand))
        {
            World.instance.ui.closeBagPanel(); BagUI.chooseCell(item, "Choose where to cast", CellHandleType.Cast, true);
            return;
        }
        // Throw is always the second button. The top-stick button calls setBagItemToTop on the
        // hero for this item.
        mpd.button2Details = new EventButtonDetails();
        mpd.button2Details.buttonTheme = ModalDialogueChoiceButton.ButtonTheme.Throw;
        mpd.button2Details.action = delegate { World.instance.ui.closeBagPanel(); BagUI.chooseCell(item, "Choose where to throw", CellHandleType.Throw, false); };
        mpd.topStickButtonDetails= new EventButtonDetails();
        mpd.topStickButtonDetails.action = delegate { World.instance.getHero().setBagItemToTop(item, true); };
        mpd.closeButtonDetails = new EventButtonDetails();
        mpd.closeButtonDetails.action = delegate { ModalPanelManager.Instance().ClosePanel(); BagUI.playNoSound(); };

        ModalPanelManager.Instance().NewChoice(mpd, ModalPanelManager.Pos.Bottom , false);
    }

    private bool isInHerosTurn()
    {
        return !World.instance.getHero().isFinishedMyTurn();
    }

    /// <summary>
    /// Durability events refresh only the label; the sprite and click handler are left unchanged.
    /// </summary>
    void OnDurabilityChanged(Equipment e)
    {
        updateSlotText();
    }

    /// <summary>
    /// Subscribes before drawing. The click handler opens the equipped-item modal, which offers
    /// take-off instead of equip.
    /// </summary>
    public void putEquipedEquipment(Equipment equipment)
    {
        currentItem = equipment;
        equipment.OnDurabilityChanged += OnDurabilityChanged;
        updateSlotText();
        updateButtonImage();
        if (button)
        {
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                showEquippedItemDetail(equipment);
            });
        }
    }

    /// <summary>
    /// Goes through clearItem, which also removes the durability subscription added by
    /// putEquipedEquipment.
    /// </summary>
    public void clearEquipedEquipment()
    {
        clearItem();
    }

    /// <summary>
    /// Uses the body part's icon as the modal background, whereas showItemDetail sets it to null
    /// for bag equipment.
    /// </summary>
    public void showEquippedItemDetail(Equipment equipment)
    {

        BagUI.playOkSound();

        ModalPanelDetails mpd = new ModalPanelDetails();
        mpd.title = equipment.displayName;
        mpd.iconImage = equipment.getSpriteRenderer().sprite;
        mpd.iconBgImage = ModalPanelManager.Instance().getIconSpriteForBodyPart(equipment.getBodyPart());
        mpd.question = equipment.getFullDesc();
        mpd.button1Details = new EventButtonDetails();
        mpd.button1Details.buttonTheme = ModalDialogueChoiceButton.ButtonTheme.Takeoff;
        mpd.button1Details.action = delegate { equipment.takeoff(); };
        mpd.button2Details = new EventButtonDetails();
        mpd.button2Details.buttonTheme = ModalDialogueChoiceButton.ButtonTheme.Throw;
        mpd.button2Details.action = delegate { BagUI.chooseCell(equipment, "Choose where to throw", CellHandleType.Throw , false); };
        mpd.closeButtonDetails = new EventButtonDetails();
        mpd.closeButtonDetails.action = delegate { ModalPanelManager.Instance().ClosePanel(); BagUI.playNoSound(); };

        ModalPanelManager.Instance().NewChoice(mpd, ModalPanelManager.Pos.Bottom , false);
    }

    /// <summary>
    /// Called from the thumb's button; does nothing when the slot is empty.
    /// </summary>
    public void showThrowItem()
    {
        if (currentItem == null) return;
        BagUI.chooseCell(currentItem, "Choose where to throw", CellHandleType.Throw, false);
    }

    public void setInteractable(bool canInteract)
    {
        button.interactable = canInteract;
    }
}
