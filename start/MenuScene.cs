// What the scene "menu" would hold: the Menu on its canvas (main panel, mode panel, confirm dialog), AudioManager,
// GameLogic and the version text, with the buttons wired as the editor would have.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GameStart {
	public static class MenuScene {
		public static void Build() {
			var audio = GameStart.Build.Add<AudioManager>("AudioManager");
			audio.BGMList = new List<AudioClip>();
			audio.SEList = new List<AudioClip>();
			GameStart.Build.Add<GameLogic>("GameLogic");
			GameStart.Build.Add<EventSystem>("EventSystem");

			Transform canvas = GameStart.Build.Add<Canvas>("Canvas").transform;
			var menu = GameStart.Build.Add<Menu>("Menu", canvas);
			menu.earlyAccessText = Label("EarlyAccess", canvas, "Early Access");
			Label("Version", canvas, "").gameObject.AddComponent<VersionDisplay>();

			menu.menuMainPanel = GameStart.Build.Go("MenuMainPanel", canvas);
			LabeledButton("NewGame", menu.menuMainPanel.transform, "New Game", menu.newGameChooseMode);
			menu.loadButton = LabeledButton("Continue", menu.menuMainPanel.transform, "Continue", menu.loadGame);
			menu.infoText = Label("InfoText", menu.menuMainPanel.transform, "");

			menu.menuModePanel = GameStart.Build.Go("MenuModePanel", canvas);
			LabeledButton("Simple", menu.menuModePanel.transform, "Simple", menu.newSimpleGame);
			LabeledButton("Normal", menu.menuModePanel.transform, "Normal", menu.newNormalGame);
			menu.menuModePanel.SetActive(false);

			// Its yes and no listeners are added by Menu when it opens.
			menu.confirmMenuGO = GameStart.Build.Go("ConfirmMenu", canvas);
			menu.confirmMenuTitle = Label("Title", menu.confirmMenuGO.transform, "");
			menu.confirmMenuContent = Label("Content", menu.confirmMenuGO.transform, "");
			menu.confirmMenuYesButton = LabeledButton("Yes", menu.confirmMenuGO.transform, "Yes");
			menu.confirmMenuNoButton = LabeledButton("No", menu.confirmMenuGO.transform, "No");
		}

		static Text Label(string name, Transform parent, string text) {
			var label = GameStart.Build.Add<Text>(name, parent);
			label.text = text;
			return label;
		}

		static Button LabeledButton(string name, Transform parent, string text, UnityEngine.Events.UnityAction onClick = null) {
			var button = GameStart.Build.Button(name, parent, onClick);
			Label("Text", button.transform, text);
			return button;
		}
	}
}
