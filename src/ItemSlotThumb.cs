/*
 * Small mirror of an ItemSlot. It receives its label, color and sprite from that slot and, when
 * clicked, asks the slot to start throw targeting. The slot shows it only for equipment below half
 * durability, and clearing hides it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemSlotThumb : MonoBehaviour
{
    public Text slotText;
    public Image buttonImage;
    [SerializeField]
    protected Button button;
    [SerializeField]
    protected ItemSlot itemSlot;

    void Awake()
    {
        slotText.text = string.Empty;
        // Without a button the thumb is display-only.
        if(button != null)
        {
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                itemSlot.showThrowItem();
            });
        }
    }

    public void show()
    {
        gameObject.SetActive(true);
    }

    public void hide()
    {
        gameObject.SetActive(false);
    }

    public void updateSlotText(string s , Color c)
    {
        slotText.color = c;
        slotText.text = s; 
    }
    public void updateButtonImage(Sprite s)
    {
        if (buttonImage)
        {
            buttonImage.enabled = true;
            buttonImage.sprite = s;
        }
    }
    /// <summary>
    /// Hides after blanking, so a cleared thumb never stays visible.
    /// </summary>
    public void clearItem()
    {
        slotText.text = string.Empty;
        if (buttonImage)
        {
            buttonImage.enabled = false;
        }
        hide();
    }
}
