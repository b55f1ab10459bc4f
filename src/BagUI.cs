/*
 * Drives the bag panel by copying a list of items into child ItemSlot components and by running a
 * mode in which the player picks a cell for an item. Slots are collected once in Start and then
 * reused by updateSlots, by the button toggles and by the first-slot shake. chooseCell starts cell
 * picking: it puts the hero into selection, opens a bottom modal and calls beginChooseCell to hide
 * other HUD parts. Each modal button ends the mode through cancelSelectCell and
 * finishedChooseCell, which restores those HUD parts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;

public class BagUI : MonoBehaviour {

    public GameObject slotPrefab;
    public GameObject chooseCellUI;

    protected int bagRows;
    protected List<ItemSlot> slots = new List<ItemSlot>();

    void Start() {
        // Includes inactive children, so hidden slots are indexed too; the list follows hierarchy
        // order, which decides which slot receives which item.
        slots.AddRange(transform.GetComponentsInChildren<ItemSlot>(true));
    }

    void Update() {
    }

    public void updateSlots(List<Item> items) {
        foreach(ItemSlot slot in slots) {
            slot.clearItem();
        }
        for(int i = 0; i < items.Count; i++) {
            // Only items at indices 0 to 6 are passed as available; later items are still shown.
            // items.Count must not exceed the slot count, since slots[i] is indexed directly.
            bool available = i < 7;
            slots[i].putItem(items[i], available);
        }
    }

    public void playFirstItemAnim() {
        GameObject slot = slots[0].button.gameObject;
        RectTransform rt = slot.GetComponent<RectTransform>();
        // Needs at least one slot; shakes the first button around the z axis by up to 90 degrees
        // for 0.4 s with vibrato 10 and randomness 45.
        rt.DOShakeRotation(0.4f, new Vector3(0, 0, 90), 10, 45, false);
    }

    private void showChooseCellUI() {
        chooseCellUI.SetActive(true);
        // Moving it to the last sibling draws the picker above the other children of its parent.
        chooseCellUI.transform.SetAsLastSibling();
    }

    private void hideChooseCellUI() {
        chooseCellUI.SetActive(false);
    }

    public void finishedChooseCell() {
        World.instance.ui.restoreHeroStaticstics();
        World.instance.ui.restoreTopRightUI();
        hideChooseCellUI();
    }

    public void beginChooseCell() {
        World.instance.ui.hideHeroStatistics();
        World.instance.ui.hideTopRightUI();
        showChooseCellUI();
    }

    public static void chooseCell(Item item, string msg, CellHandleType handleType, bool showItemDetail) {
        World.instance.getHero().prepareToSelectCell(item, handleType);
        ModalPanelDetails details = new ModalPanelDetails();
        if(showItemDetail) {
            details.title = msg;
            details.iconImage = item.getSpriteRenderer().sprite;
            details.question = item.displayName + "\n" + item.getFullDesc();
        }
        else { 
            details.title = msg;
            details.question = item.displayName;
        }
        details.highlightTitle = true;

        details.topStickButtonDetails = new EventButtonDetails();
        details.topStickButtonDetails.action = delegate () {
            // Moves the item to the top of the bag before clearing the hero's selection, then
            // leaves cell-picking mode.
            World.instance.getHero().setBagItemToTop(item, true);
            World.instance.getHero().cancelSelectCell();
            World.instance.ui.bagUI.finishedChooseCell();
            playOkSound();
        };

        details.closeButtonDetails = new EventButtonDetails();
        details.closeButtonDetails.action = delegate () {
            Debug.Log("click on cancel button.");
            World.instance.getHero().cancelSelectCell();
            World.instance.ui.bagUI.finishedChooseCell();
            playNoSound();
        };

        ModalPanelManager.Instance().NewChoice(details, ModalPanelManager.Pos.Bottom, true);
        World.instance.ui.bagUI.beginChooseCell();
    }

    public void disableAllButtons() {
        foreach (ItemSlot item in slots) {
            item.setInteractable(false);
        }
    }

    public void enableAllButtons() {
        foreach (ItemSlot item in slots) {
            item.setInteractable(true);
        }
    }

    public static void playOkSound() {
        AudioManager.Instance.PlaySE("menu_yes", false);
    }

    public static void playNoSound() {
        AudioManager.Instance.PlaySE("menu_no", false);
    }
}
