/*
 * Shows one reusable choice dialogue. NewChoice fills its title, question, icons and up to four
 * buttons from a ModalPanelDetails, anchors the panel and sets whether it blocks clicks; each
 * shown button closes the panel before running its own action. isBlockingClicks records whether
 * the panel holds one count in UI.ClickBlockCount, so NewChoice and ClosePanel change the counter
 * only when that flag flips. onMouseClick presses the close button for a tap outside a blocking
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ModalPanelManager : MonoBehaviour {

    public enum Pos {
        Bottom
    }

    public GameObject panelObject;
    public Text titleText;
    public Text questionText;
    public Image iconImage;
    public Image iconBgImage;
    public ModalDialogueChoiceButton button1;
    public ModalDialogueChoiceButton button2;
    public Button topStickButton;
    public Button closeButton;

    //background of the item icon, by the body part the equipment goes on
    public Sprite hand1Icon;
    public Sprite hand2Icon;
    public Sprite bodyIcon;
    public Sprite ringIcon;

    //a modal choice counts in UI.ClickBlockCount while it is open, so a tap on the map closes it
    bool isBlockingClicks = false;

    /// <summary>
    /// Cached by Instance. A destroyed manager tests false in Unity's bool check, so Instance
    /// searches for it again.
    /// </summary>
    static ModalPanelManager panel;
    public static ModalPanelManager Instance() {
        if (!panel) {
            panel = FindObjectOfType(typeof(ModalPanelManager)) as ModalPanelManager;
            // With no active manager in the scene, the error is logged on each call and null is
            // returned.
            if (!panel) {
                Debug.LogError("There needs to be one active ModalPanelManager script on a GameObject in your scene.");
            }
        }
        return panel;
    }

    public void onMouseClick(Vector3 mousePos) {
        // A pass-through choice, or one with no close button, ignores outside taps, so a
        // cell-picking panel stays open while the map takes them.
        if(panelObject.activeSelf && isBlockingClicks && closeButton.gameObject.activeSelf
            && !RectTransformUtility.RectangleContainsScreenPoint(panelObject.GetComponent<RectTransform>(), mousePos)) {
            // Runs the same listeners as a real press: ClosePanel, then the close details' action.
            closeButton.onClick.Invoke();
        }
    }

    //letClicksThrough: the panel stays open while the map takes taps (choosing a cell)
    public void NewChoice(ModalPanelDetails details, Pos pos, bool letClicksThrough) {
        panelObject.SetActive(true);

        titleText.text = details.title;
        titleText.color = details.highlightTitle ? GameColors.uiOrange : Color.white;
        questionText.text = details.question;

        // A null sprite hides its image instead of showing an empty one.
        iconImage.gameObject.SetActive(details.iconImage != null);
        iconImage.sprite = details.iconImage;
        iconBgImage.gameObject.SetActive(details.iconBgImage != null);
        iconBgImage.sprite = details.iconBgImage;

        setupChoiceButton(button1, details.button1Details, false);
        setupChoiceButton(button2, details.button2Details, true);
        setupButton(topStickButton, details.topStickButtonDetails);
        setupButton(closeButton, details.closeButtonDetails);

        bool block = !letClicksThrough;
        // Example: two blocking choices in a row add 1 only once, and a following pass-through
        // choice removes that 1 while the panel stays open.
        if (block != isBlockingClicks) {
            isBlockingClicks = block;
            UI.ClickBlockCount += block ? 1 : -1;
        }

        RectTransform rect = panelObject.GetComponent<RectTransform>();
        switch (pos) {
            case Pos.Bottom:
                // Pins the panel's bottom centre to the bottom edge of the screen and keeps its
                // horizontal offset.
                rect.anchorMin = new Vector2(0.5f, 0);
                rect.anchorMax = new Vector2(0.5f, 0);
                rect.pivot = new Vector2(0.5f, 0);
                rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, 0);
                break;
        }
    }

    void setupChoiceButton(ModalDialogueChoiceButton choiceButton, EventButtonDetails details, bool highlight) {
        choiceButton.gameObject.SetActive(details != null);
        if (details == null) {
            return;
        }
        choiceButton.setButtonAction(details.buttonTheme, highlight);
        setupButton(choiceButton.button, details);
    }

    //the panel closes first, so an action may open the next choice (e.g. throw opens the cell choice)
    void setupButton(Button button, EventButtonDetails details) {
        button.gameObject.SetActive(details != null);
        if (details == null) {
            return;
        }
        button.interactable = details.interactable;
        // Buttons are reused across choices, so the previous choice's listeners are cleared here;
        // otherwise they would fire too.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(ClosePanel);
        button.onClick.AddListener(details.action);
    }

    public void ClosePanel() {
        panelObject.SetActive(false);
        // Guarded so that a second close, or closing a pass-through panel, does not take away a
        // count this panel never added.
        if (isBlockingClicks) {
            isBlockingClicks = false;
            UI.ClickBlockCount -= 1;
        }
    }

    public Sprite getIconSpriteForBodyPart(Character.BodyPart bodyPart) {
        switch (bodyPart) {
            case Character.BodyPart.Hand1:
                return hand1Icon;
            case Character.BodyPart.Hand2:
                return hand2Icon;
            case Character.BodyPart.Body:
                return bodyIcon;
            case Character.BodyPart.Finger1:
            case Character.BodyPart.Finger2:
                // Any other body part gets null, which NewChoice turns into a hidden background
                // image.
                return ringIcon;
        }
        return null;
    }
}

#region Data container class
/// <summary>
/// Any of the four button details may be null to hide that button.
/// </summary>
public class ModalPanelDetails {
    public string title;
    public string question;
    public Sprite iconImage;
    public Sprite iconBgImage;
    public bool highlightTitle;
    public EventButtonDetails button1Details;
    public EventButtonDetails button2Details;
    public EventButtonDetails topStickButtonDetails;
    public EventButtonDetails closeButtonDetails;
}

public class EventButtonDetails {
    public UnityAction action;
    public ModalDialogueChoiceButton.ButtonTheme buttonTheme;
    public bool interactable = true;
}
#endregion
