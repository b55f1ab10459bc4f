/*
 * Runs the on-screen dialogue box for two dialogue models, plus one-off tips and speech bubbles.
 * NewDialogue drives Dialogue and DialogueContent, and ShowDialogueNode drives DialogueSO node
 * graphs. Each render activates panelObject, hides every choice button and clears panelButton's
 * listeners. It then wires either the choice buttons or panelButton to advance and render again,
 * so a conversation moves one click at a time through recursive calls until ClosePanel hides it
 * and raises OnClosed. onMouseClick lets a click outside the panel act like pressing panelButton.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;

public class DialoguePanel : MonoBehaviour {

    public Text text;
    public Button panelButton;
    public List<Button> choiceButtonList = new List<Button>();
    public GameObject panelObject;

    public delegate void PanelEventHandler();
    public event PanelEventHandler OnClosed;

    static DialoguePanel panel;
    /// <summary>
    /// Lazily finds and caches the scene's DialoguePanel; after logging an error it returns null
    /// when none is active.
    /// </summary>
    public static DialoguePanel Instance() {
        if (!panel) {
            panel = FindObjectOfType(typeof(DialoguePanel)) as DialoguePanel;
            if (!panel) {
                Debug.LogError("There needs to be one active ModalPanel script on a GameObject in your scene.");
            }
        }
        return panel;
    }

    public void onMouseClick(Vector3 mousePos) {
        // A click outside the visible panel invokes panelButton's current listeners, closing a tip
        // or advancing a line without choices; while choices are showing panelButton has no
        // listeners, so nothing happens.
        if(panelObject.activeSelf && !RectTransformUtility.RectangleContainsScreenPoint(panelObject.GetComponent<RectTransform>(), mousePos)) {
            panelButton.onClick.Invoke();
        }
    }

    #region Dialogue And Tip
    public void showTipDialogue(string content) {
        panelObject.SetActive(true);
        text.text = content;
        for (int i = 0; i < choiceButtonList.Count; i++) {
            choiceButtonList[i].gameObject.SetActive(false);
        }
        // Clearing first stops listeners from earlier lines from stacking up and firing several
        // advances per click.
        panelButton.onClick.RemoveAllListeners();
        panelButton.onClick.AddListener(delegate () {
            ClosePanel();
        });

        RectTransform rect = panelObject.GetComponent<RectTransform>();
        // Bottom-centre anchors and pivot with y = 0 pin the panel to the bottom edge while
        // keeping its current x offset.
        rect.anchorMin = new Vector2(0.5f, 0);
        rect.anchorMax = new Vector2(0.5f, 0);
        rect.pivot = new Vector2(0.5f, 0);
        rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, 0);
    }


    public void NewDialogueBubble(Character target, Dialogue dialogue, float time, bool isModal) {
        foreach(DialogueContent item in dialogue.Contents) {
            string speaker = item.Speaker();
            string heroName = World.instance.getHero().displayName;
            // Substring match: any speaker name containing the hero's displayName counts as the
            // hero. Otherwise the bubble goes over target, and a null target skips that line.
            // Every line is sent in the same loop with the same time.
            Character bubbleTarget = speaker.Contains(heroName) ? World.instance.getHero() : target;
            if (bubbleTarget != null) {
                World.instance.effects.speak(bubbleTarget.transform, item.Text(), isModal, time);
            }
        }
    }


    public void NewDialogue(Mob npc, Dialogue dialogue) {
        DialogueContent content = dialogue.CurrentContent;
        if (content == null) {
            return;
        }

        if(content.EnterEvent != null) {
            // A successful enter event ends the conversation at once, before this line's text is
            // shown.
            bool triggerSucceed = content.EnterEvent.trigger(npc);
            if (triggerSucceed) {
                this.ClosePanel();
                return;
            }
        }

        // Condition nodes show nothing. They default to NoBranchId and switch to YesBranchId when
        // the quest in dialogue.QuestID is started or completed as asked, then render the new
        // current content. Any other ConditionName takes the No branch.
        if(content.IsCondition) {
            int nextContentID = content.NoBranchId;
            if (content.ConditionName == "isQuestAccepted") {
                if (World.instance.QuestMgr.isQuestStarted(dialogue.QuestID)) {
                    nextContentID = content.YesBranchId;
                }
            }
            else if (content.ConditionName == "isQuestCompleted") {
                if (World.instance.QuestMgr.isQuestCompleted(dialogue.QuestID)) {
                    nextContentID = content.YesBranchId;
                }
            }
            dialogue.gotoContent(nextContentID);
            this.NewDialogue(npc, dialogue);
            return;
        }

        panelObject.SetActive(true);
        for (int i = 0; i < choiceButtonList.Count; i++) {
            choiceButtonList[i].gameObject.SetActive(false);
        }
        text.text = content.Speaker() + " : " + content.Text();

        panelButton.onClick.RemoveAllListeners();
        int count = content.Choices != null ? content.Choices.Count : 0;
        if (count > 0) {
            // Choices beyond the number of buttons are not shown.
            for(int i = 0; i < count && i < choiceButtonList.Count; i++) {
                Button button = choiceButtonList[i];
                button.gameObject.SetActive(true);
                button.onClick.RemoveAllListeners();

                // Declared inside the loop so each listener captures its own choice, text and
                // target id.
                DialogueChoice choice = content.Choices[i];
                string choiceText = content.Choices[i].Text;
                int choiceId = content.Choices[i].ToID;
                button.onClick.AddListener(delegate () {
                    Debug.Log("select: " + choiceText);
                    if(choice.ExitEvent != null) {
                        bool succeed = choice.ExitEvent.trigger(npc);
                        // A failed exit event sends the dialogue to the event's FailedToId instead
                        // of the choice's target.
                        if (succeed == false) {
                            choiceId = choice.ExitEvent.FailedToId;
                        }
                    }
                    // isEnd comes from the choice, so an end choice closes the panel even when a
                    // failure has redirected it.
                    bool isEnd = choice.IsEnd;
                    dialogue.gotoContent(choiceId);
                    if(isEnd) {
                        ClosePanel();
                    }
                    else {
                        this.NewDialogue(npc, dialogue);
                    }
                });
                button.transform.Find("Text").GetComponent<Text>().text = content.Choices[i].Text;
            }
        }
        else {
            panelButton.onClick.AddListener(delegate () {
                // The exit event's result is not checked here.
                if (dialogue.CurrentContent.ExitEvent != null) {
                    dialogue.CurrentContent.ExitEvent.trigger(npc);
                }
                // IsEnd is read before gotoNextContent because afterwards CurrentContent is the
                // next line.
                bool isEnd = dialogue.CurrentContent.IsEnd;
                dialogue.gotoNextContent();
                if (isEnd) {
                    ClosePanel();
                }
                else {
                    this.NewDialogue(npc, dialogue);
                }
            });

        }

        RectTransform rect = panelObject.GetComponent<RectTransform>();
        rect.anchorMin = new Vector2(0.5f, 0);
        rect.anchorMax = new Vector2(0.5f, 0);
        rect.pivot = new Vector2(0.5f, 0);
        rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, 0);

        AudioManager.Instance.PlaySE("text_readout", false);
    }

    private void ClosePanel() {
        // OnClosed subscribers run after the panel is hidden.
        panelObject.SetActive(false);
        if (OnClosed != null) {
            OnClosed();
        }
        AudioManager.Instance.PlaySE("menu_no", false);
    }



    public void ShowDialogueNode(DialogueSO dialogue) {
        DialogueNodeSO node = dialogue.CurrentNode;
        if (node == null) {
            return;
        }

        panelObject.SetActive(true);
        for (int i = 0; i < choiceButtonList.Count; i++) {
            choiceButtonList[i].gameObject.SetActive(false);
        }          
        panelButton.onClick.RemoveAllListeners();

        // Only DialogueContentSO nodes set the text and wire listeners.
        if(node is DialogueContentSO) {
            DialogueContentSO content = node as DialogueContentSO;
            text.text = content.Speaker() + " : " + content.Text();
            if (content.Choices != null && content.Choices.Count > 0) {
                for (int i = 0; i < content.Choices.Count && i < choiceButtonList.Count; i++) {
                    Button button = choiceButtonList[i];
                    button.gameObject.SetActive(true);
                    button.onClick.RemoveAllListeners();

                    DialogueChoiceSO choice = content.Choices[i];
                    string choiceText = content.Choices[i].Text;                
                    button.transform.Find("Text").GetComponent<Text>().text = choiceText;

                    button.onClick.AddListener(delegate () {
                        Debug.Log("select: " + choiceText);

                        // A choice with no NextNode closes the panel without moving the current
                        // node.
                        bool isEnd = choice.NextNode == null;
                        if (isEnd) {
                            ClosePanel();
                        }
                        else {
                            dialogue.GotoNode(choice.NextNode);
                            this.ShowDialogueNode(dialogue);
                        }

                    });
                }
            }
            else {
                panelButton.onClick.AddListener(delegate () {
                   
                    // The end check runs before GotoNextNode moves CurrentNode.
                    bool isEnd = dialogue.CurrentNode.NextNode == null;
                    dialogue.GotoNextNode();
                    if (isEnd) {
                        ClosePanel();
                    }
                    else {
                        this.ShowDialogueNode(dialogue);
                    }
                });
            }
        }

        RectTransform rect = panelObject.GetComponent<RectTransform>();
        rect.anchorMin = new Vector2(0.5f, 0);
        rect.anchorMax = new Vector2(0.5f, 0);
        rect.pivot = new Vector2(0.5f, 0);
        rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, 0);

        AudioManager.Instance.PlaySE("text_readout", false);
    }
    #endregion
}
