// What the scene "game" would hold: the World (with WarFog), the turn, quest and dialogue managers, the camera, the
// effects, the soul particles and the canvas with the UI and its panels, with every field the scripts read set and
// the buttons wired as the editor would have. Button names are listed in the README.
using QuestSystem;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GameStart {
	public static class GameScene {
		// The World comes last: the managers' and the UI's Start (which reset the turns, gather the bag slots and clear
		// the log) run before World.Start builds the first floor.
		public static void Build() {
			var turns = Add<TurnMgr>("TurnMgr", null);
			var quests = Add<QuestManager>("QuestManager", null);
			quests.questsPrefabs = Prefabs.Quests;
			var dialogues = Add<DialogManager>("DialogManager", null);
			var camera = Add<Camera>("Main Camera", null);
			camera.transform.position = new Vector3(0, 0, -10);
			camera.gameObject.AddComponent<CameraFollowChar>();
			camera.gameObject.AddComponent<MouseZoomPan>();
			camera.gameObject.AddComponent<TouchCamera>();
			camera.gameObject.AddComponent<CameraZoomLevel>();
			Add<EventSystem>("EventSystem", null);
			var soul = Add<ParticleSystem>("SoulParticles", null).gameObject;
			soul.AddComponent<ParticleAttractor>();
			Add<UniRate>("UniRateManager", null);

			// Bubbles and floating texts are parented under the effects (a world-space canvas).
			var effects = Add<Canvas>("Effects", null).gameObject.AddComponent<Effects>();
			foreach (var effect in Prefabs.Effects)
				Prefabs.Set(effects, effect.Key, effect.Value);
			var bubbles = effects.gameObject.AddComponent<SpeakBubbleManager>();
			bubbles.speakBubblePrefab = bubbles.turnFormBubble = Prefabs.SpeakBubble;
			bubbles.equipmentBrokenBubble = Prefabs.EquipBrokenBubble;
			UI ui = BuildUI();

			var world = Add<World>("World", null);
			var fog = world.gameObject.AddComponent<WarFog>();
			fog.warFogPrefab = Prefabs.WarFog;
			fog.isEnabled = true;
			world.heroPrefab = Prefabs.Hero;
			world.mobPrefab = Prefabs.Mob;
			world.tilePrefab = Prefabs.Tile;
			world.itemPrefab = Prefabs.Item;
			world.locationHaloPrefab = Prefabs.LocationHalo;
			world.mobHUDPrefab = Prefabs.MobHUD;
			world.heroHUDPrefab = Prefabs.HeroHUD;
			world.humanBloodPrefab = Prefabs.HumanBlood;
			world.plantBloodPrefab = Prefabs.PlantBlood;
			world.machineBloodPrefab = Prefabs.MachineBlood;
			world.bloodAnimPrefabs = new[] { Prefabs.BloodAnim };
			world.brainsOnGroundECSPrefab = Prefabs.Brains;
			world.fleshECSPrefab = Prefabs.Flesh;
			world.soulParticles = soul.AddComponent<SoulParticles>();
			world.turnManager = turns;
			world.QuestMgr = quests;
			world.DialogueMgr = dialogues;
			world.mainCamera = camera.gameObject;
			world.effects = effects;
			world.ui = ui;
			world.bagUI = ui.bagUI;
			world.heroStaticsUI = ui.heroStatistics;
			WireWorldButtons(world);
		}

		// The canvas is a screen-space overlay: its children's positions are screen pixels from its centre.
		static UI BuildUI() {
			var ui = Add<Canvas>("Canvas", null).gameObject.AddComponent<UI>();
			Transform canvas = ui.transform;
			canvas.position = new Vector3(Screen.width / 2, Screen.height / 2, 0);
			ui.bossSlainSR = Add<Image>("BossSlain", canvas);
			ui.gameLogText = Label("GameLog", canvas);
			ui.questLogText = Label("QuestLog", canvas);

			// Top: gold, floor, keys, turns; options and zoom.
			ui.globalInfoPanel = Slid(Rect("GlobalInfo", canvas));
			ui.goldNumText = Label("GoldNum", ui.globalInfoPanel.transform);
			ui.floorText = Label("Floor", ui.globalInfoPanel.transform);
			ui.keyText = Label("Keys", ui.globalInfoPanel.transform);
			ui.turnsText = Label("Turns", ui.globalInfoPanel.transform);
			ui.optionsButton = Slid(Btn("Options", canvas, ui.showOptionsPanel).gameObject);
			ui.zoomButton = Slid(Btn("Zoom", canvas, ui.switchZoomLevel, "100%").gameObject);
			ui.zoomButton.AddComponent<CameraZoomUI>();
			ui.optionsPanel = Panel("OptionsPanel", canvas);
			Transform options = ui.optionsPanel.transform;
			Btn("CloseOptions", options, ui.closeOptionsPanel);
			Btn("FullLog", options, ui.showFullLogsPanel);
			Btn("Sound", options, () => AudioManager.Instance.switchSound(!AudioManager.Instance.isPaused()));
			Add<Slider>("MusicVolume", options).onValueChanged.AddListener(v => AudioManager.Instance.ChangeBgmVolume(v));
			Add<Slider>("SoundVolume", options).onValueChanged.AddListener(v => AudioManager.Instance.ChangeSeVolume(v));
			Btn("Share", options, ui.Share);
			Btn("Rate", options, ui.Rate);
			ui.fullLogsPanel = Panel("FullLogsPanel", canvas);
			ui.fullGameLogText = Label("FullGameLog", ui.fullLogsPanel.transform);
			Btn("CloseFullLog", ui.fullLogsPanel.transform, ui.closeFullLogsPanel);

			// Bottom left: the hero portrait (opens the statistics panel) and the infection bar.
			Button portrait = Btn("Stats", canvas, ui.switchHeroStatistics);
			ui.heroPortraitButton = Slid(portrait.gameObject);
			ui.heroImageOnButton = Portrait("HeroImage", portrait.transform);
			ui.heroPortraitHP = Prefabs.Bar<ValueBar>("HeroHP", portrait.transform);
			ui.heroPortraiHPNum = Label("HeroHPNum", portrait.transform);
			ui.heroPortraitLvl = Label("HeroLvl", portrait.transform);
			ui.heroPortraitImageZombieBloodlust = Prefabs.Hidden<Image>("Bloodlust", portrait.transform);
			ui.infectionBar = Prefabs.Bar<ValueBar>("InfectionBar", canvas);
			ui.infectionInverseBar = Prefabs.Bar<ValueBar>("InfectionInverseBar", canvas);
			ui.infectionPointArrow_1 = Add<Image>("InfectionArrow1", canvas);
			ui.infectionPointArrow_2 = Add<Image>("InfectionArrow2", canvas);
			ui.infectHeadIconPos = Rect("InfectHeadIconPos", canvas).GetComponent<RectTransform>();
			ui.infectionNumberText = Label("InfectionNum", canvas);
			ui.heroPanel = Slid(Rect("HeroPanel", canvas));
			ui.heroStatistics = Statistics(ui.heroPanel.transform);
			ui.heroImageOnStatsPanel = Portrait("HeroImage", ui.heroPanel.transform);

			// Bottom right: infect (the skill) and rest a turn.
			ui.infectButton = Btn("Infect", canvas, ui.onInfect);
			ui.infectButtonIcon = Add<Image>("Icon", ui.infectButton.transform);
			ui.infectButtonActiveBG = Add<Image>("ActiveBG", ui.infectButton.transform);
			ui.infectButtonActiveIcon = Add<Image>("ActiveIcon", ui.infectButton.transform);
			ui.infectButtonHumanIcon = Prefabs.Art("infect_human");
			ui.infectButtonZombieIcon = Prefabs.Art("infect_zombie");
			ui.restATurnButton = Btn("Rest", canvas, ui.onRestATurn);
			ui.restATurnButtonImage = Add<Image>("Icon", ui.restATurnButton.transform);
			ui.targetButton = Btn("Target", canvas, ui.attackCurrentTarget).gameObject;
			Add<SpriteRenderer>("Image", ui.targetButton.transform);
			ui.targetButton.SetActive(false);

			// The bag: 47 slots, the first row shortcuts with a thumb each; the panel slides up and down.
			ui.bagPanelObj = Slid(Rect("BagPanel", canvas));
			ui.bagUI = ui.bagPanelObj.AddComponent<BagUI>();
			Btn("Bag", canvas, ui.switchBagPanel);
			ui.bagButtonArrow = Add<Image>("BagArrow", canvas).gameObject;
			for (int i = 0; i < Design.BagCapacity; i++)
				Slot("Slot" + i, ui.bagPanelObj.transform, i < 7 ? "Thumb" + i : null);
			ui.bagUI.chooseCellUI = Panel("ChooseCell", canvas);

			// Panels shown on events: game over, win, level intro, shop, debug.
			ui.gameoverPanel = Panel("GameOverPanel", canvas);
			Transform gameover = ui.gameoverPanel.transform;
			ui.gameoverTipText = Label("Tip", gameover);
			ui.gameoverRestarText = TextOf(Btn("RestartNoAssist", gameover, ui.gameoverRestartGameWithNoAssist, "Restart"));
			Btn("RestartWeapons", gameover, ui.gameoverRestartGameWithWeaponAssist, "Restart with weapons");
			Btn("RestartItems", gameover, ui.gameoverRestartGameWithItemAssist, "Restart with items");
			Btn("ToMenu", gameover, ui.gameoverToMenu, "To title");
			GameObject win = Panel("GameWinPanel", canvas);
			Prefabs.Set(ui, "gameWinPanel", win);
			Prefabs.Set(ui, "gameWinText", Label("WinText", win.transform));
			Btn("WinStatistics", win.transform, ui.showGameWinStatics);
			GameObject statistics = Panel("GameWinStatisticsPanel", win.transform);
			Prefabs.Set(ui, "gameWinStaticsPanel", statistics);
			Prefabs.Set(ui, "gameWinStaticsText", Label("StatisticsText", statistics.transform));
			GameObject intro = Panel("LevelIntro", canvas);
			Prefabs.Set(ui, "levelIntro", intro);
			Prefabs.Set(ui, "levelNameText", Label("LevelName", intro.transform));
			Prefabs.Set(ui, "levelFloorText", Label("LevelFloor", intro.transform));
			ui.shopUI = Add<ShopUI>("Shop", canvas);
			ui.shopUI.titleText = Label("ShopTitle", ui.shopUI.transform);
			ui.shopUI.goldText = Label("ShopGold", ui.shopUI.transform);
			ui.shopUI.itemsPanel = Rect("ShopItems", ui.shopUI.transform);
			ui.shopUI.itemButtonPrefab = Prefabs.ShopItem;
			ui.shopUI.closeButton = Btn("CloseShop", ui.shopUI.transform, ui.shopUI.Close);
			ui.shopUI.gameObject.SetActive(false);
			BuildDebugPanel(ui, canvas);
			BuildDialoguePanel(canvas);
			BuildModalPanel(canvas);
			return ui;
		}

		static HeroStaticsUI Statistics(Transform panel) {
			var stats = panel.gameObject.AddComponent<HeroStaticsUI>();
			stats.hand1Slot = Slot("Hand1Slot", panel, null);
			stats.hand2Slot = Slot("Hand2Slot", panel, null);
			stats.bodySlot = Slot("BodySlot", panel, null);
			stats.ring1Slot = Slot("Ring1Slot", panel, null);
			stats.ring2Slot = Slot("Ring2Slot", panel, null);
			foreach (string stat in new[] { "str", "acc", "cri", "ac", "speed", "hp", "exp" }) {
				Prefabs.Set(stats, stat + "Text", Label(stat + "Text", panel));
				Prefabs.Set(stats, stat + "Bar", Prefabs.Bar<ValueBar>(stat + "Bar", panel));
			}
			stats.levelText = Label("LevelText", panel);
			return stats;
		}

		// A bag or equipment slot: its button shows the item's icon and its text the amount or durability.
		static ItemSlot Slot(string name, Transform parent, string thumbName) {
			Button button = Btn(name, parent, null);
			var slot = button.gameObject.AddComponent<ItemSlot>();
			slot.button = button;
			slot.buttonImage = button.gameObject.AddComponent<Image>();
			slot.slotText = Label("Text", button.transform);
			if (thumbName != null) {
				slot.isShortcutSlot = true;
				Button thumbButton = Btn(thumbName, button.transform, null);
				var thumb = thumbButton.gameObject.AddComponent<ItemSlotThumb>();
				thumb.buttonImage = thumbButton.gameObject.AddComponent<Image>();
				thumb.slotText = Label("Text", thumbButton.transform);
				Prefabs.Set(thumb, "button", thumbButton);
				Prefabs.Set(thumb, "itemSlot", slot);
				Prefabs.Set(slot, "thumb", thumb);
				thumb.gameObject.SetActive(false);
			}
			return slot;
		}

		static HeroPortraitImage Portrait(string name, Transform parent) {
			var portrait = Add<Image>(name, parent).gameObject.AddComponent<HeroPortraitImage>();
			portrait.human = Prefabs.Art("portrait_human");
			portrait.hybrid = Prefabs.Art("portrait_hybrid");
			portrait.zombie = Prefabs.Art("portrait_zombie");
			return portrait;
		}

		// The debug panel (opened by the zoom button in debug builds), its choosers and the World's debug helpers.
		static void BuildDebugPanel(UI ui, Transform canvas) {
			ui.debugPanel = Panel("DebugPanel", canvas);
			Transform panel = ui.debugPanel.transform;
			ui.neverDieToggle = Add<Toggle>("NeverDie", panel);
			ui.deadTimesText = Label("DeadTimes", panel);
			ui.debugItemChoosePanel = Chooser("Item", canvas);
			ui.debugWeapon_WandChoosePanel = Chooser("Weapon", canvas);
			ui.debugArmor_ChipChoosePanel = Chooser("Armor", canvas);
			ui.debugBomb_PotionChoosePanel = Chooser("Bomb", canvas);
			ui.debugMobChoosePanel = Chooser("Mob", canvas);
			Btn("DebugItems", panel, ui.debugShowItemChoosePanel);
			Btn("DebugWeapons", panel, ui.debugShowWeapon_WandChoosePanel);
			Btn("DebugArmors", panel, ui.debugShowArmor_ChipChoosePanel);
			Btn("DebugBombs", panel, ui.debugShowBomb_PotionChoosePanel);
			Btn("DebugMobs", panel, ui.debugShowMobChoosePanel);
			Btn("DebugCooldown", panel, ui.debugCooldownAllSkills);
			Btn("DebugModal", panel, () => ui.TestC(true));
			Btn("DebugDialogue", panel, ui.showTestDialogueSO);
			var content = ScriptableObject.CreateInstance<DialogueContentSO>();
			Prefabs.Set(content, "speaker", "Tester");
			Prefabs.Set(content, "text", "This is a test dialogue.");
			var dialogue = ScriptableObject.CreateInstance<DialogueSO>();
			Prefabs.Set(dialogue, "nodes", new System.Collections.Generic.List<DialogueNodeSO> { content });
			Prefabs.Set(dialogue, "currentNode", content);
			ui.testDialogue = dialogue;
		}

		// The World's own buttons: save and quit (options), to the title (win panel) and its debug helpers.
		static void WireWorldButtons(World world) {
			Btn("SaveAndQuit", world.ui.optionsPanel.transform, world.saveAndToMenu);
			Btn("WinToMenu", world.ui.transform.Find("GameWinPanel"), world.toMenu);
			Transform panel = world.ui.debugPanel.transform;
			Btn("DebugMoveHero", panel, world.debugMoveHero);
			Btn("DebugNextLevel", panel, world.debugGotoNextLevel);
			Btn("DebugKillMob", panel, world.debugKillMob);
			Btn("DebugLevelUp", panel, world.debugHeroLevelUp);
			Btn("DebugLevelDown", panel, world.debugHeroLevelDown);
			Btn("DebugLevelUp5", panel, world.debugHeroLevelUp5);
			Btn("DebugLevelDown5", panel, world.debugHeroLevelDown5);
			Btn("DebugAddGold", panel, world.debugHeroAddGold);
		}

		static DebugObjNameChooser Chooser(string kind, Transform canvas) {
			GameObject panel = Add<Image>("Debug" + kind + "Chooser", canvas).gameObject;
			var chooser = panel.AddComponent<DebugObjNameChooser>();
			chooser.contentViewTrans = Rect("Content", panel.transform).transform;
			chooser.itemButtonPrefab = Prefabs.DebugItem;
			Btn("Close" + kind + "Chooser", panel.transform, chooser.closeSelf);
			panel.AddComponent<ClosedAfterStart>();
			return chooser;
		}

		// A debug chooser is active until UI.Start has filled it (it finds each entry's Text only on an active object),
		// then closed as its close button does: its Debug* button opens it.
		class ClosedAfterStart : MonoBehaviour {
			void Start() {
				GetComponent<DebugObjNameChooser>().closeSelf();
			}
		}

		// The dialogue panel sits at the bottom of the screen; its object stays active, its box shows when talking.
		static void BuildDialoguePanel(Transform canvas) {
			var dialogue = Add<DialoguePanel>("DialoguePanel", canvas);
			dialogue.transform.localPosition = new Vector3(0, -Screen.height / 2, 0);
			dialogue.panelObject = Panel("DialogueBox", dialogue.transform);
			dialogue.panelObject.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, 200);
			dialogue.text = Label("DialogueText", dialogue.panelObject.transform);
			dialogue.panelButton = Btn("DialogueNext", dialogue.panelObject.transform, null);
			for (int i = 1; i <= 4; i++)
				dialogue.choiceButtonList.Add(Btn("Choice" + i, dialogue.panelObject.transform, null, ""));
		}

		// The modal choice (item details, throw or cast a cell): at the bottom of the screen too.
		static void BuildModalPanel(Transform canvas) {
			var modal = Add<ModalPanelManager>("ModalPanel", canvas);
			modal.transform.localPosition = new Vector3(0, -Screen.height / 2, 0);
			modal.panelObject = Panel("ModalBox", modal.transform);
			Transform box = modal.panelObject.transform;
			box.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width / 2, 250);
			modal.titleText = Label("ModalTitle", box);
			modal.questionText = Label("ModalQuestion", box);
			modal.iconImage = Add<Image>("ModalIcon", box);
			modal.iconBgImage = Add<Image>("ModalIconBg", box);
			modal.button1 = Choice("ModalButton1", box);
			modal.button2 = Choice("ModalButton2", box);
			modal.topStickButton = Btn("ModalTop", box, null);
			modal.closeButton = Btn("ModalClose", box, null);
			modal.hand1Icon = Prefabs.Art("slot_hand1");
			modal.hand2Icon = Prefabs.Art("slot_hand2");
			modal.bodyIcon = Prefabs.Art("slot_body");
			modal.ringIcon = Prefabs.Art("slot_ring");
		}

		static ModalDialogueChoiceButton Choice(string name, Transform parent) {
			Button button = Btn(name, parent, null, "");
			var choice = button.gameObject.AddComponent<ModalDialogueChoiceButton>();
			choice.button = button;
			choice.bgImage = button.gameObject.AddComponent<Image>();
			choice.iconImage = Add<Image>("Icon", button.transform);
			choice.buttonText = TextOf(button);
			foreach (string icon in new[] { "iconEquip", "iconUnEquip", "iconThrow", "iconUse", "iconCast", "bgRed", "bgGreen" })
				Prefabs.Set(choice, icon, Prefabs.Art(icon));
			return choice;
		}

		static T Add<T>(string name, Transform parent) where T : Component {
			return GameStart.Build.Add<T>(name, parent);
		}

		static Text Label(string name, Transform parent) {
			return GameStart.Build.Label(name, parent);
		}

		// A button wired to a method (null: its listeners are added at run time), with a "Text" child if labelled.
		static Button Btn(string name, Transform parent, UnityAction onClick, string label = null) {
			return GameStart.Build.Button(name, parent, onClick, label);
		}

		static Text TextOf(Button button) {
			return button.transform.Find("Text").GetComponent<Text>();
		}

		static GameObject Rect(string name, Transform parent) {
			GameObject go = GameStart.Build.Go(name, parent);
			go.AddComponent<RectTransform>();
			return go;
		}

		static GameObject Panel(string name, Transform parent) {
			return Prefabs.Hidden<Image>(name, parent).gameObject;
		}

		// UI slides it away and back: MyOriginal keeps where it was.
		static GameObject Slid(GameObject go) {
			go.AddComponent<MyOriginal>();
			return go;
		}
	}
}
