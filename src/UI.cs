/*
 * Drives the in-game HUD: it writes hero, gold, floor, key, turn, infection and log values into
 * Text and bar widgets, slides panels in and out with DOTween, and opens the shop, dialogue,
 * game-over, options, win and debug panels. Panels move in two ways: relative moves from the
 * current anchored position, and restores to the position returned by each object's MyOriginal
 * component. Because of that, a restore always sends a widget home however many offsets were
 * stacked on it. The static ClickBlockCount is shared state: methods that open a blocking panel
 * raise it and their close paths lower it, so opens and closes must stay paired. Start wires the
 * dialogue-closed event, the shop close button and the debug chooser callbacks, so those paths
 * only work after Start has run.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using System.Collections; //for coroutines
using DG.Tweening;

public class UI : MonoBehaviour {
    public GameObject heroPortraitButton;
    public GameObject heroPanel;
    public HeroPortraitImage heroImageOnButton;
    public HeroPortraitImage heroImageOnStatsPanel;
    public Image heroPortraitImageZombieBloodlust;
    public ValueBar heroPortraitHP;
    public Text heroPortraiHPNum;
    public Text heroPortraitLvl;
    /// <summary>
    /// Tracks whether the hero panel is pulled open; hideHeroStatistics reads it to know how far
    /// the panel already is from home.
    /// </summary>
    protected bool isHeroPanelShowing = false;

    public GameObject bagPanelObj;
    public GameObject bagButtonArrow;
    protected bool isBagShowing = false;

    /// <summary>
    /// Static, so one counter is shared by every UI instance and survives between scenes until
    /// Start zeroes it.
    /// </summary>
    static int clickBlockCount = 0;

    /// <summary>
    /// Base duration in seconds for panel slides; moveUIObj and restoreUIObj scale it by moveRate,
    /// so 0.3 * 0.5 gives a 0.15 s slide.
    /// </summary>
    public float tweenTime = 0.3f;


    public HeroStaticsUI heroStatistics;

    public BagUI bagUI;

    public GameObject globalInfoPanel;

    public Text goldNumText;
    public Text floorText;
    public Text keyText;
    public Text turnsText;

    public GameObject optionsPanel;
    public GameObject optionsButton;
    public GameObject fullLogsPanel;
    public GameObject zoomButton;
    public GameObject gameoverPanel;
    public Text gameoverTipText;
    public Text gameoverRestarText;
    public GameObject debugButton;
    public GameObject debugPanel;
    public Toggle neverDieToggle;
    public Text deadTimesText;
    /// <summary>
    /// Counts the deaths that FakeDie records while the never-die toggle is on.
    /// </summary>
    int deadTimes = 0;

    [SerializeField] GameObject gameWinPanel;
    [SerializeField] protected Text gameWinText;
    [SerializeField] GameObject gameWinStaticsPanel;
    [SerializeField] Text gameWinStaticsText;

    public Text gameLogText;
    public Text fullGameLogText;
    public Text questLogText;

    public GameObject targetButton;
    public Button infectButton;
    public Image infectButtonIcon;
    public Image infectButtonActiveBG;
    public Image infectButtonActiveIcon;
    public Sprite infectButtonHumanIcon;
    public Sprite infectButtonZombieIcon;

    public HeadIcon infectionHeadIcon;
    public Button restATurnButton;
    public Image restATurnButtonImage;
    
    public RectTransform infectHeadIconPos;
    public ValueBar infectionBar;
    public ValueBar infectionInverseBar;
    public Image infectionPointArrow_1;
    public Image infectionPointArrow_2;
    public Text infectionNumberText;

    public ShopUI shopUI;

    public Image bossSlainSR;

    //Debug Panel
    public DebugObjNameChooser debugItemChoosePanel;
    public DebugObjNameChooser debugWeapon_WandChoosePanel;
    public DebugObjNameChooser debugArmor_ChipChoosePanel;
    public DebugObjNameChooser debugBomb_PotionChoosePanel;
    public DebugObjNameChooser debugMobChoosePanel;
    NativeShare share; //share button

    [SerializeField] GameObject levelIntro;
    [SerializeField] Text levelNameText;
    [SerializeField] Text levelFloorText;
    /// <summary>
    /// Indexed by the tier from Design.getLevelTire; showLevelIntroText clamps the index into this
    /// array's six entries.
    /// </summary>
    string[] TireNames = {"I - The vestibule","II - The garden","III - The cemetery","IV - The greenhouse","V - The central hall","Final - The attic"};

    public ScriptableObject testDialogue;

    /// <summary>
    /// The setter logs every change, which helps trace unpaired increments and decrements.
    /// </summary>
    public static int ClickBlockCount {
        get {
            return clickBlockCount; 
        }
        set {
            clickBlockCount = value;
            Debug.Log("ClickBlockCount: " + clickBlockCount);
        }
    }

    float restATurnButtonImageRotation = 180f;

    void Awake() {
        // Hidden at load so it only appears through the timed sequence in bossSlainEffect.
        bossSlainSR.gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start() {
        // Lowers the click-block count whenever the dialogue panel reports it closed, which
        // balances the increments made in showDialogue, showTestDialogueSO and showTipDialogue.
        DialoguePanel.Instance().OnClosed += onModalPanelClosed;
        // Pairs with the increment in showTradingWith and showTradeWith; closing the shop through
        // its button lowers the count again.
        shopUI.closeButton.onClick.AddListener(closeShopUI);
        // Writes the backing field directly, so this reset is not logged by the property setter.
        clickBlockCount = 0;
        gameLogText.text = string.Empty;
        questLogText.text = string.Empty;

        // The bar is set to 50% and then to 90%, and right after each update one arrow copies
        // infectHeadIconPos's x. If that marker follows the fill, the arrows end up marking those
        // two points. The order matters because each arrow reads the position right after its own
        // updateBar call.
        infectionBar.updateBar(0.5f, 1, Color.white);
        Vector3 v = infectionPointArrow_1.transform.position;
        infectionPointArrow_1.transform.position = new Vector3(infectHeadIconPos.transform.position.x, v.y, v.z);
        infectionBar.updateBar(0.9f, 1, Color.white);
        v = infectionPointArrow_2.transform.position;
        infectionPointArrow_2.transform.position = new Vector3(infectHeadIconPos.transform.position.x, v.y, v.z);

        //Debug Panel
        List<string> itemList = new List<string>();
        // One list is reused for each chooser: it is cleared and refilled before every setup, and
        // each chooser gets a callback that creates the picked item in the hero's bag.
        itemList.AddRange(SingletonMonoBehaviour<Design>.Instance.getItemsName(typeof(Item)));
        itemList.AddRange(SingletonMonoBehaviour<Design>.Instance.getItemsName(typeof(PowerupItem)));
        debugItemChoosePanel.setup(itemList, (string itemName) => {
            World.instance.createItemInCharBag(itemName, World.instance.getHero());
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("pickup_item");
        });

        itemList.Clear();
        itemList.AddRange(SingletonMonoBehaviour<Design>.Instance.getItemsName(typeof(MeleeWeapon)));
        itemList.AddRange(SingletonMonoBehaviour<Design>.Instance.getItemsName(typeof(RangedWeapon)));
        itemList.AddRange(SingletonMonoBehaviour<Design>.Instance.getItemsName(typeof(Wand)));
        debugWeapon_WandChoosePanel.setup(itemList, (string itemName) => {
            World.instance.createItemInCharBag(itemName, World.instance.getHero());
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("pickup_item");
        });

        itemList.Clear();
        itemList.AddRange(SingletonMonoBehaviour<Design>.Instance.getItemsName(typeof(Armor)));
        debugArmor_ChipChoosePanel.setup(itemList, (string itemName) => {
            World.instance.createItemInCharBag(itemName, World.instance.getHero());
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("pickup_item");
        });

        itemList.Clear();
        itemList.AddRange(SingletonMonoBehaviour<Design>.Instance.getItemsName(typeof(Bomb)));
        itemList.AddRange(SingletonMonoBehaviour<Design>.Instance.getItemsName(typeof(Potion)));
        debugBomb_PotionChoosePanel.setup(itemList, (string itemName) => {
            World.instance.createItemInCharBag(itemName, World.instance.getHero());
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("pickup_item");
        });

        //Mob debug ChoosePanel
        Dictionary<string,ActorDesign> actorDic = SingletonMonoBehaviour<Design>.Instance.getActorDesignDB();
        List<string> mobList = new List<string>();
        // Only actor designs that are MobDesign are offered; other actor designs in the database
        // are skipped.
        foreach(var key in actorDic.Keys) {
            if(actorDic[key] is MobDesign) {
                mobList.Add(key);
            }
        }
        debugMobChoosePanel.setup(mobList, (string mobName) => {
            // Spawns the chosen mob one step past the hero's getPos() value.
            World.instance.createMob(mobName, World.instance.getHero().getPos() + 1, true);
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("Squish_ZombieEmerge2");
        });
    }

    // Update is called once per frame
    void Update() {
    }

    /// <summary>
    /// Shows at most numberToShow of the newest logs, with the newest at the bottom. Walking
    /// backward from the end and prepending gives this order: for logs [a,b,c,d] and 2, i=0 yields
    /// "d" and i=1 yields "c\nd". An empty list or a count of zero or less leaves the text empty.
    /// </summary>
    public void updateGameLogText(List<string> logs, int numberToShow) {
        gameLogText.text = string.Empty;
        for(int i = 0; i < logs.Count && i < numberToShow; ++i) {
            string next = i == 0 ? string.Empty : "\n";
            gameLogText.text = logs[logs.Count - 1 - i] + next + gameLogText.text;
        }
    }

    public void updateQuestLogText(QuestLog.QuestLogEntry[] logs) {
        questLogText.text = string.Empty;
        for(int i = 0; i < logs.Length; ++i) {

            // The first entry with an invalid questId ends the list, and nothing after it is shown
            // even if later entries are valid.
            if(!ObjRef.IsIdValid(logs[i].questId)) {
                break;
            }

            questLogText.text += logs[i].log;
            // Line break.
            if(i < logs.Length - 1 && ObjRef.IsIdValid(logs[i+1].questId)) {
                questLogText.text += "\n";
            }

        }
    }

    /// <summary>
    /// Moves relative to wherever the object is now, so calling it twice stacks the offsets;
    /// restoreUIObj is the absolute counterpart.
    /// </summary>
    void moveUIObj(GameObject obj, Vector2 movement, float moveRate = 1f) {
        RectTransform rect = obj.GetComponent<RectTransform>();
        rect.DOAnchorPos(rect.anchoredPosition + movement, tweenTime * moveRate).SetEase(Ease.InOutExpo);
    }

    void restoreUIObj(GameObject obj, float moveRate = 1f) {
        RectTransform rect = obj.GetComponent<RectTransform>();
        // Returns to the anchored position reported by the object's MyOriginal component, so the
        // object must carry that component.
        rect.DOAnchorPos(rect.GetComponent<MyOriginal>().anchoredPos(), tweenTime * moveRate).SetEase(Ease.InOutExpo);
    }

    public bool NeverDie() {
        return neverDieToggle.isOn;
    }

    /// <summary>
    /// Called instead of real death when the never-die toggle is on; it only counts and shows the
    /// deaths.
    /// </summary>
    public void FakeDie() {
        deadTimes++;
        deadTimesText.text = "DeadTime:" + deadTimes;
    }

    public void hideTopRightUI() {
        // Pushes the buttons 100 units right and the info panel 60 units up, at half the normal
        // slide time; restoreTopRightUI undoes both.
        Vector2 offset = new Vector2(100, 0);

        moveUIObj(optionsButton, offset, 0.5f);
        moveUIObj(zoomButton, offset, 0.5f);

        offset = new Vector2(0, 60);
        moveUIObj(globalInfoPanel, offset, 0.5f);
    }
    public void restoreTopRightUI() {
        restoreUIObj(optionsButton, 0.5f);
        restoreUIObj(zoomButton, 0.5f);

        restoreUIObj(globalInfoPanel, 0.5f);
    }

    public void hideHeroStatistics() {
        RectTransform rect = heroPanel.GetComponent<RectTransform>();
        float panelHeight = rect.sizeDelta.y;
        // Both cases end 150 units above home. If the panel is open it sits panelHeight below
        // home: with a height of 400 it is at -400, and +550 takes it to +150. If it is closed,
        // +150 alone does it. The flag is not changed, so a later restore still knows the state.
        float moveY = isHeroPanelShowing ? panelHeight + 150f : 150f;

        moveUIObj(heroPanel, new Vector2(0, moveY), 0.5f);
        moveUIObj(heroPortraitButton, new Vector2(0, moveY), 0.5f);
    }

    public void showHeroStatistics() {
        // Stats are refreshed before the slide so the panel never shows stale values while moving
        // in.
        heroStatistics.updateStatistics(World.instance.getHero());

        isHeroPanelShowing = true;
        playOkSound();

        RectTransform rect = heroPanel.GetComponent<RectTransform>();
        float panelHeight = rect.sizeDelta.y;
        // The panel and the portrait button both move down by the panel's full height, so the
        // button stays attached to the panel's edge.
        float moveY = -panelHeight;

        moveUIObj(heroPanel, new Vector2(0, moveY));
        moveUIObj(heroPortraitButton, new Vector2(0, moveY));
    }

    public void restoreHeroStaticstics() {
        isHeroPanelShowing = false;
        playNoSound();
        restoreUIObj(heroPanel);
        restoreUIObj(heroPortraitButton);
    }

    public void switchHeroStatistics() {
        // Unity's overloaded bool check treats destroyed objects as missing too, not only null
        // references.
        if(!heroPanel || !heroPortraitButton) {
            Debug.Log("can't find panel or button");
            return;
        }

        if(!isHeroPanelShowing) { //click to show
            showHeroStatistics();
        }
        else {
            restoreHeroStaticstics();
        }
    }

    public void updateInfection(float infection, float maxValue) {
        infectionBar.updateBar(infection, maxValue, Color.black);

        // The inverse bar gets the remaining share; the label shows the filled share as a whole
        // percentage. For example, 30 of 120 gives 0.25, formatted with P0 as 25 percent in the
        // current culture's style.
        infectionInverseBar.updateBar(maxValue - infection, maxValue, Color.black);
        infectionNumberText.text = (infection / maxValue).ToString("P0");
    }

    public void onHeroFormChanged(Hero.HeroForm form) {
        heroImageOnButton.updateImage(form);
        heroImageOnStatsPanel.updateImage(form);
        // A form change always clears the bloodlust overlay; onHeroBloodlust is what turns it back
        // on.
        heroPortraitImageZombieBloodlust.gameObject.SetActive(false);
    }

    public void disabledHeroActionUI() {
        bagUI.disableAllButtons();
        heroStatistics.disableAllButtons();
    }

    public void enabledHeroActionUI() {
        bagUI.enableAllButtons();
        heroStatistics.enableAllButtons();
    }

    public void onHeroBloodlust() {
        heroPortraitImageZombieBloodlust.gameObject.SetActive(true);
    }

    //Top-Left -> Gold$(Text) 
    public void updateGoldNum(int gold) {
        goldNumText.text = string.Empty + gold;
    }

    //Top-Middle  -> Floor$(Text) (update level)
    public void updateFloorText(int floor) {
        floorText.text = floor + "F";
    }

    //Top-Right -> Keys$
    public void updateKeysText(int keys) {
        keyText.text = string.Empty + keys;
    }

    //(not shown) turns
    public void updateTurnsText(int turns) {
        turnsText.text = string.Empty + turns;
    }


    //Start Panel Content -> Bottom-Left -> HP$(text)
    public void updateHeroPortraitHP(int hp, int maxHP) {
        heroPortraitHP.updateBar(hp, maxHP, Color.white);
        heroPortraiHPNum.text = string.Empty + hp;
    }

    //Start Panel Content -> Bottom-Left -> Lvl$
    public void updateHeroPortraitLvl(int lvl) {
        heroPortraitLvl.text = "LV" + lvl;
    }

    /// <summary>
    /// Coroutine, so it must be started with StartCoroutine. Hero buttons are disabled at once, and
    /// the panel appears after two seconds of scaled time. The count raised here is lowered by
    /// whichever game-over button is pressed.
    /// </summary>
    public IEnumerator showGameOverMenu() {
        disabledHeroActionUI();

        yield return new WaitForSeconds(2);

        ClickBlockCount += 1;
        showGameOverPanel();

        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("popup_diag");
    }

    public void gameoverRestartGameWithNoAssist() {
        ModalPanelManager.Instance().ClosePanel();
        ClickBlockCount -= 1;
        Debug.Log("click on restart button");
        // This condition must match the one in showGameOverPanel, which picks the button label;
        // otherwise the label and the action would disagree.
        if(SingletonPersistMonoBehaviour<GameLogic>.Instance.gameMode == GameMode.Simple && Design.CurrentTire() > 0) //checkpoint mode
        {
            World.instance.restartFromCheckpoint();
        }
        else {
            World.instance.restart(AssistType.None);
        }
    }

    public void gameoverRestartGameWithWeaponAssist() {
        ModalPanelManager.Instance().ClosePanel();
        ClickBlockCount -= 1;
        Debug.Log("click on restart button");
        World.instance.restart(AssistType.Weapons);
    }

    public void gameoverRestartGameWithItemAssist() {
        ModalPanelManager.Instance().ClosePanel();
        ClickBlockCount -= 1;
        Debug.Log("click on restart button");
        World.instance.restart(AssistType.Items);
    }

    public void gameoverToMenu() {
        ModalPanelManager.Instance().ClosePanel();
        ClickBlockCount -= 1;
        Debug.Log("click on to menu button");
        World.instance.toMenu();
    }

    public void showHumanFormUI() {

    }

    public void showZombieFormUI() {

    }

    public void switchZoomLevel() {
        // In debug builds, or when Build.showDebugButton is set, the zoom button opens the debug
        // panel instead of zooming.
        if(Debug.isDebugBuild || Build.showDebugButton) {
            switchDebugPanel();
        }
        else {
            Camera.main.GetComponent<CameraZoomLevel>().switchZoomLevel();
        }
    }

    public void switchBagPanel() {
        if(!bagPanelObj) {
            Debug.Log("can't find panel or button");
            return;
        }

        if(!isBagShowing) { //click to show
            showBagPanel();
            playOkSound();
        }
        else {
            closeBagPanel();
            playNoSound();
        }
    }

    public void showTradingWith(Mob mob) {

        // The shop's close button lowers the count through closeShopUI, wired in Start.
        ClickBlockCount += 1;
        shopUI.Show(mob);


        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("popup_diag");
    }

    public void showTradeWith(InteractItemSeller vendor) {

        ClickBlockCount += 1;
        shopUI.Show(vendor);

        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("popup_diag");
    }

    public void closeShopUI() {
        ClickBlockCount--;
        playNoSound();
    }

    public void Share() {
        // The share component is found or created on first use and kept for later calls. When none
        // exists in the scene, a new one is made as a child of this UI.
        if (share == null) {
            // Create a GameObject to contain a NativeShare object.
            share = FindObjectOfType<NativeShare>();
            if (!share) {
                GameObject g = new GameObject();
                g.name = "EvlaRixShare";
                g.transform.parent = transform;
                share = g.AddComponent<NativeShare>();
                Debug.Log("Created EvlaRixShare manager.");
            }
        }
        share.Share();    
    }

    public void Rate() {
        // Assumes the scene holds an object with the looked-up name that carries this rating
        // component.
        GameObject.Find("UniRateManager").GetComponent<UniRate>().PromptIfNetworkAvailable();
    }

    public void showGameWin() {
        SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("finalwin", true);
        gameWinPanel.SetActive(true);

        if(Build.isEarlyAccess) gameWinText.text = "This is an early access version, please wait for the full version.\n";
    }

    public void showGameWinStatics() {
        gameWinStaticsPanel.SetActive(true);
        // Both save slots, the plain one and the ".simple" one, are wiped when the win statistics
        // are shown.
        Menu.clearSaveData(string.Empty);
        Menu.clearSaveData(".simple");
        // Five lines in order: total time divided by 1000, people saved, zombies created, enemies
        // killed and the final score; the statistics panel's labels must follow that order.
        gameWinStaticsText.text = "" + (World.instance.getHero().totalTimeIngame / 1000).ToString() + '\n' +  World.instance.getHero().peopleSaved + '\n' + World.instance.getHero().zombiesCreated + '\n' + World.instance.getHero().enemiesKilled + '\n' + World.instance.getHero().getFinalScore();
    }

    public static string getFullLogsString() {
        string fullLogsToShow = string.Empty;
        List<string> fullLogs = GLog.getFullLogs();
        for(int i = 0; i < fullLogs.Count; ++i) {

            // Lists newest first, numbered downward. For [a,b,c] this gives "[3]c\n[2]b\n[1]a\n",
            // and every line, including the last, ends in a newline.
            fullLogsToShow = fullLogsToShow + "[" + (fullLogs.Count - i) + "]" + fullLogs[fullLogs.Count - 1 - i] + "\n";
        }

        return fullLogsToShow;
    }

    //FullGameLogPanel
    public void showFullLogsPanel() {
        fullGameLogText.text = getFullLogsString();

        fullLogsPanel.SetActive(true);
        playOkSound();
    }

    public void closeFullLogsPanel() {
        fullLogsPanel.SetActive(false);
        playNoSound();
    }

    public void showBagPanel() {
        RectTransform rect = bagPanelObj.GetComponent<RectTransform>();
        // Slides up by five sixths of the panel height, so one sixth stays below; a height of 600
        // moves it up 500.
        float panelHeight = rect.sizeDelta.y * 5 / 6;
        rect.DOAnchorPosY(rect.anchoredPosition.y + panelHeight, tweenTime).SetEase(Ease.InOutExpo);

        bagButtonArrow.transform.DORotate(new Vector3(0, 0, 180), 0.5f);

        isBagShowing = true;
    }

    public void closeBagPanel() {
        RectTransform rect = bagPanelObj.GetComponent<RectTransform>();
        rect.DOAnchorPos(rect.GetComponent<MyOriginal>().anchoredPos(), tweenTime).SetEase(Ease.InOutExpo);

        bagButtonArrow.transform.DORotate(new Vector3(0, 0, 0), 0.5f);

        isBagShowing = false;
    }

    public void hideBagPanel() {
        RectTransform rect = bagPanelObj.GetComponent<RectTransform>();
        // Both cases end at -(height/6 + 80) from home. With a height of 600, an open bag at +500
        // moves by -680 to -180, and a closed bag at 0 moves by -180. The flag then reads closed,
        // so closeBagPanel restores it correctly.
        float panelHeight = isBagShowing ? -(rect.sizeDelta.y + 80) : -(rect.sizeDelta.y / 6 + 80);
        rect.DOAnchorPosY(rect.anchoredPosition.y + panelHeight, tweenTime).SetEase(Ease.InOutExpo);

        isBagShowing = false;
    }

    public void showDialogue(Mob target, string dialogueID) {
        Dialogue dialogue = World.instance.DialogueMgr.findDialogue(dialogueID);

        if(dialogue == null) {
            Debug.LogWarning("can't find dialogue, id: " + dialogueID);
            return;
        }

        // Raised only once the dialogue is found, so a missing id does not leave the count raised.
        ClickBlockCount += 1;

        DialoguePanel.Instance().NewDialogue(target, dialogue);

        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("popup_diag");
    }

    public void hideGameLog() {
        gameLogText.gameObject.SetActive(false);
    }

    public void restoreGameLog() {
        gameLogText.gameObject.SetActive(true);
    }

    public void showLevelIntroText(int levelIndex) {
        levelIntro.SetActive(true);

        int tireIndex = Design.getLevelTire(levelIndex);
        // Tiers outside the table show the first or last name rather than throwing; the floor
        // number is shown from 1, so index 0 reads Floor 1.
        tireIndex = Mathf.Clamp(tireIndex, 0, TireNames.Length - 1);
        levelNameText.text = TireNames[tireIndex];
        levelFloorText.text = "Floor " + (levelIndex + 1);
    }

    public void showTestDialogueSO() {

        ClickBlockCount += 1;

        // Works on an instantiated copy, so changes the panel makes never touch the asset; the
        // cast yields null if the asset is not a DialogueSO.
        DialoguePanel.Instance().ShowDialogueNode(Instantiate(testDialogue) as DialogueSO);
    }

    public void showTipDialogue(string content) {
        ClickBlockCount += 1;
        DialoguePanel.Instance().showTipDialogue(content);

        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("popup_diag");
    }

    //Bubble require target
    public void showDialogueBubble(Character target, string dialogueID, float time = 1.5f, bool isModal = true) {

        Dialogue dialogue = World.instance.DialogueMgr.findDialogue(dialogueID);

        if(dialogue == null) {
            Debug.LogWarning("can't find dialogue, id: " + dialogueID);
            return;
        }

        // Unlike showDialogue, this changes neither the click-block count nor the sound, even when
        // isModal is true.
        DialoguePanel.Instance().NewDialogueBubble(target, dialogue, time, isModal);
    }

    public void showGameOverPanel() {

        gameoverPanel.SetActive(true);
        gameoverTipText.text = "TIP: " + Design.gameoverTips.element();

        if(SingletonPersistMonoBehaviour<GameLogic>.Instance.gameMode == GameMode.Simple
            && Design.CurrentTire() > 0) //checkpoint mode
        {
            gameoverRestarText.text = "Load from Checkpoint";
        }
        else {
            gameoverRestarText.text = "Restart";
        }

        // The top-right controls stay hidden while the game-over panel is up; a restart or menu
        // change handles the rest.
        hideTopRightUI();
    }

    public void showOptionsPanel() {
        // Each hide here is undone by its counterpart in closeOptionsPanel, and the count change
        // is mirrored there too.
        ClickBlockCount += 1;
        optionsPanel.SetActive(true);
        hideTopRightUI();
        hideHeroStatistics();
        hideBagPanel();
        hideGameLog();
        playOkSound();
    }

    public void closeOptionsPanel() {
        ClickBlockCount -= 1;
        optionsPanel.SetActive(false);
        restoreTopRightUI();
        // The hero panel and the bag always come back closed, whatever state they were in before
        // the options panel opened.
        restoreHeroStaticstics();
        closeBagPanel();
        restoreGameLog();
        playNoSound();
    }

    public void switchDebugPanel() {
        // Uses activeInHierarchy, so a panel that is active itself but under an inactive parent
        // counts as hidden and is set active again.
        if(!debugPanel.activeInHierarchy)
            debugPanel.SetActive(true);
        else
            debugPanel.SetActive(false);
        playOkSound();
    }

    void playOkSound() {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("menu_yes");
    }

    void playNoSound() {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("menu_no");
    }

    //Click Block counting
    void onModalPanelClosed() {
        ClickBlockCount -= 1;
    }

    //The action button able to attack something - only show when player have something to attack
    public void updateTargetButton(bool enabled, Sprite sprite) {
        if(enabled) {
            targetButton.SetActive(true);
            // Needs a child named "Image" that carries a SpriteRenderer.
            targetButton.transform.Find("Image").GetComponent<SpriteRenderer>().sprite = sprite;
        }
        else {
            targetButton.SetActive(false);
        }
    }

    public void attackCurrentTarget() {
        World.instance.getHero().attackCurrentTarget();
    }

    public void onInfect() {

        World.instance.getHero().castSkill();
    }

    public void updateSkillButtons(List<Skill> skillList) {
        //update cooldown image
        float cooldownPercent = skillList[0].getCooldownPercentage();
        float readyPercent = 100 - cooldownPercent * 100;
        infectButtonActiveBG.fillAmount = 1 - cooldownPercent;
        infectButtonActiveIcon.fillAmount = 1 - cooldownPercent;
        if(readyPercent >= 100)
            infectButton.interactable = true;
        else
            infectButton.interactable = false;

        // The human or zombie icon is chosen only when the first skill is SkillBloodlust; other
        // skills keep the current sprites.
        if(skillList[0] is SkillBloodlust) {
            if((skillList[0] as SkillBloodlust).isZombieMode()) {
                infectButtonIcon.sprite = infectButtonZombieIcon;
                infectButtonActiveIcon.sprite = infectButtonZombieIcon;
            }
            else {
                infectButtonIcon.sprite = infectButtonHumanIcon;
                infectButtonActiveIcon.sprite = infectButtonHumanIcon;
            }
        }
    }

    public void onRestATurn() {
        if(!restATurnButton.interactable)
            return;
        // Clicks are ignored until the 0.3 s half-turn finishes and its OnComplete makes the
        // button interactable again; the hero rests at once on the accepted click.
        restATurnButton.interactable = false; //prevent spam
        restATurnButtonImage.rectTransform
            .DOLocalRotate(new Vector3(0, 0, 180f), 0.3f, RotateMode.LocalAxisAdd)
            .SetEase(Ease.Linear).OnComplete(() => { restATurnButton.interactable = true; });
        restATurnButtonImageRotation += 180;

        World.instance.getHero().restATurn();
        playOkSound();
    }

    //Win
    public void bossSlainEffect() {
        // Alpha goes back to 1 first because the previous run faded it to 0.
        bossSlainSR.color = new Color(bossSlainSR.color.r,bossSlainSR.color.g,bossSlainSR.color.b,1);

        // Timeline: at 1 s the image shows with its sound, at 2 s the mood music starts, from 4 s
        // to 5 s it fades out, and at 6 s it is hidden again.
        Sequence s = DOTween.Sequence();
        s.AppendInterval(1.0f);
        s.AppendCallback(() => {
            bossSlainSR.gameObject.SetActive(true);
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("boss_slay");
        });

        s.AppendInterval(1.0f);
        s.AppendCallback(() => {
            SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("boss_slay_mood",false);
        });

        s.AppendInterval(2.0f);

        s.Append(bossSlainSR.DOFade(0.0f,1.0f));
        s.AppendInterval(1.0f);
        s.AppendCallback(() => {
            bossSlainSR.gameObject.SetActive(false);
        });
    }

    public void debugShowItemChoosePanel() {
        debugItemChoosePanel.gameObject.SetActive(true);
    }

    public void debugShowWeapon_WandChoosePanel() {
        debugWeapon_WandChoosePanel.gameObject.SetActive(true);
    }

    public void debugShowArmor_ChipChoosePanel() {
        debugArmor_ChipChoosePanel.gameObject.SetActive(true);
    }

    public void debugShowBomb_PotionChoosePanel() {
        debugBomb_PotionChoosePanel.gameObject.SetActive(true);
    }

    public void debugShowMobChoosePanel() {
        debugMobChoosePanel.gameObject.SetActive(true);
    }

    public void debugCooldownAllSkills() {
        World.instance.getHero().debugCooldownAllSkills();
    }

    public void TestC(bool isModal) {
        // When modal, the count raised here is lowered by the button action below, so the two must
        // stay paired.
        if(isModal) { ClickBlockCount += 1; }
        
        ModalPanelDetails m = new ModalPanelDetails();
        m.question = "This is an announcement!\nIf you don't like it, shove off!";
        m.button1Details = new EventButtonDetails();
        m.button1Details.buttonTheme = ModalDialogueChoiceButton.ButtonTheme.Use;
        m.button1Details.action = () => {
            ModalPanelManager.Instance().ClosePanel();
            if(isModal) { ClickBlockCount -= 1; }
            Debug.Log("click on cancel button");
        };
        ModalPanelManager.Instance().NewChoice(m, ModalPanelManager.Pos.Bottom, false);
    }
}
