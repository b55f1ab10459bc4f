/*
 * Configures one choice button in the modal dialogue from a ButtonTheme. Each theme picks an icon
 * and caption, and the highlight flag picks a red or green background. ToMenu and Restart hide the
 * icon instead of setting one. Each call therefore reactivates the icon first, to undo an earlier
 * menu-style theme on the same button.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModalDialogueChoiceButton : MonoBehaviour
{
    public enum ButtonTheme
    {
        Equip, Takeoff, Throw, Use, Cast, ToMenu, Restart
    }

    public Sprite iconEquip;
    public Sprite iconUnEquip;
    public Sprite iconThrow;
    public Sprite iconUse;
    public Sprite iconCast;

    /// <summary>
    /// Background sprites chosen by highlight: red when true, green when false.
    /// </summary>
    public Sprite bgRed;
    public Sprite bgGreen;

    public Image iconImage;
    public Image bgImage;
    public Button button;
    public Text buttonText;

    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// Example: Takeoff sets iconUnEquip with caption "TAKEOFF". A later Restart hides the icon,
    /// and a following Equip call turns it back on with iconEquip.
    /// </summary>
    public void setButtonAction(ButtonTheme action , bool highlight)
    {
        iconImage.gameObject.SetActive(true);
        switch (action)
        {
            case ButtonTheme.Equip:
                iconImage.sprite = iconEquip;
                buttonText.text = "EQUIP";
                break;
            case ButtonTheme.Takeoff:
                iconImage.sprite = iconUnEquip;
                buttonText.text = "TAKEOFF";
                break;
            case ButtonTheme.Throw:
                iconImage.sprite = iconThrow;
                buttonText.text = "THROW";
                break;
            case ButtonTheme.Use:
                iconImage.sprite = iconUse;
                buttonText.text = "USE";
                break;
            case ButtonTheme.Cast:
                iconImage.sprite = iconCast;
                buttonText.text = "CAST";
                break;
            case ButtonTheme.ToMenu:
                iconImage.gameObject.SetActive(false);
                buttonText.text = "TO TITLE";
                break;
            case ButtonTheme.Restart:
                iconImage.gameObject.SetActive(false);
                buttonText.text = "RESTART";
                break;
        }
        if (highlight)
        {
            bgImage.sprite = bgRed;
        }
        else
        {
            bgImage.sprite = bgGreen;
        }
    }
}
