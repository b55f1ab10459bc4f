/*
 * Hero statistics panel that mirrors worn equipment into five slots and redraws each stat as a bar
 * plus a text label. Equip and take-off notifications are routed by body part through findSlot. A
 * body part without a slot is ignored. updateStatistics reads every value from the hero on each
 * call, so it must be called again whenever stats change. The enable and disable methods toggle
 * all five slot buttons together.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroStaticsUI : MonoBehaviour
{
    public ItemSlot hand1Slot;
    public ItemSlot hand2Slot;
    public ItemSlot bodySlot;
    public ItemSlot ring1Slot;
    public ItemSlot ring2Slot;

    public Text strText;
    public ValueBar strBar;
    public Text accText;
    public ValueBar accBar;
    public Text criText;
    public ValueBar criBar;
    public Text acText;
    public ValueBar acBar;
    public Text speedText;
    public ValueBar speedBar;
    public Text hpText;
    public ValueBar hpBar;
    public Text expText;
    public ValueBar expBar;
    public Text levelText;

    void Start()
    {
    }

    void Update()
    {
    }

    public void onPutOnEquipment(Equipment equipment, Character.BodyPart bodyPart)
    {
        ItemSlot slot = findSlot(bodyPart);
        if (slot == null) return;
        slot.putEquipedEquipment(equipment);
    }

    public void onTakeOffEquipment(Character.BodyPart bodyPart)
    {
        ItemSlot slot = findSlot(bodyPart);
        if (slot == null) return;
        slot.clearEquipedEquipment();
    }

    /// <summary>
    /// Maps a body part to its slot field. Any body part not listed in the switch yields null,
    /// which both callers treat as a no-op.
    /// </summary>
    private ItemSlot findSlot(Character.BodyPart bodyPart)
    {
        ItemSlot slot = null;
        switch (bodyPart)
        {
            case Character.BodyPart.Hand1:
                slot = hand1Slot;
                break;
            case Character.BodyPart.Hand2:
                slot = hand2Slot;
                break;
            case Character.BodyPart.Body:
                slot = bodySlot;
                break;
            case Character.BodyPart.Finger1:
                slot = ring1Slot;
                break;
            case Character.BodyPart.Finger2:
                slot = ring2Slot;
                break;
        }
        return slot;
    }

    /// <summary>
    /// Bar maxima are fixed scales: 200 for might, accuracy and critical, 100 for armor class, and
    /// 300 for speed, which is first scaled to a percentage. HP and experience use the hero's own
    /// maximum and next-level threshold instead.
    /// </summary>
    public void updateStatistics(Hero hero)
    {
        strBar.updateBar(hero.getMight(), 200f, Color.white, false);
        strText.text = string.Empty + hero.getMight();
        accBar.updateBar(hero.getAccuracy(), 200f, Color.white, false);
        accText.text = string.Empty + hero.getAccuracy();
        criBar.updateBar(hero.getCritical(), 200f, Color.white, false);
        criText.text = string.Empty + hero.getCritical();
        // Example: a move speed of 1.25 becomes 125 on the 300 scale and shows as "125%".
        speedBar.updateBar(100f * hero.moveSpeed(), 300f, Color.white, false);
        speedText.text = Mathf.RoundToInt(100f * hero.moveSpeed()) + "%";
        acBar.updateBar(hero.getArmorClass(), 100f, Color.white, false);
        acText.text = string.Empty + hero.getArmorClass();
        hpBar.updateBar(hero.HP, hero.MaxHP, Color.white, false);
        // HP and experience read as "current / max", for example "17 / 30".
        hpText.text = hero.HP + " / " + hero.MaxHP;
        expBar.updateBar(hero.getExp(), hero.getExpToNextLevel(), Color.white, false);
        expText.text = hero.getExp() + " / " + hero.getExpToNextLevel();
        levelText.text = "LEVEL " + hero.getLevel();
    }

    /// <summary>
    /// Calls setInteractable on each slot, which uses the slot's button without a null check, so
    /// every slot needs a button assigned.
    /// </summary>
    public void disableAllButtons()
    {
        hand1Slot.setInteractable(false);
        hand2Slot.setInteractable(false);
        bodySlot.setInteractable(false);
        ring1Slot.setInteractable(false);
        ring2Slot.setInteractable(false);
    }

    public void enableAllButtons()
    {
        hand1Slot.setInteractable(true);
        hand2Slot.setInteractable(true);
        bodySlot.setInteractable(true);
        ring1Slot.setInteractable(true);
        ring2Slot.setInteractable(true);
    }
}
