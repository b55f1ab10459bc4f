// What the scene "menu" would hold: the Menu on its canvas (main panel, mode panel, confirm dialog), AudioManager,
// GameLogic and the version text, with the buttons wired as the editor would have.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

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
			menu.earlyAccessText = GameStart.Build.Label("EarlyAccess", canvas, "Early Access");
			GameStart.Build.Label("Version", canvas).gameObject.AddComponent<VersionDisplay>();

			menu.menuMainPanel = GameStart.Build.Go("MenuMainPanel", canvas);
			GameStart.Build.Button("NewGame", menu.menuMainPanel.transform, menu.newGameChooseMode, "New Game");
			menu.loadButton = GameStart.Build.Button("Continue", menu.menuMainPanel.transform, menu.loadGame, "Continue");
			menu.infoText = GameStart.Build.Label("InfoText", menu.menuMainPanel.transform);

			menu.menuModePanel = GameStart.Build.Go("MenuModePanel", canvas);
			GameStart.Build.Button("Simple", menu.menuModePanel.transform, menu.newSimpleGame, "Simple");
			GameStart.Build.Button("Normal", menu.menuModePanel.transform, menu.newNormalGame, "Normal");
			menu.menuModePanel.SetActive(false);

			// Its yes and no listeners are added by Menu when it opens.
			menu.confirmMenuGO = GameStart.Build.Go("ConfirmMenu", canvas);
			menu.confirmMenuTitle = GameStart.Build.Label("Title", menu.confirmMenuGO.transform);
			menu.confirmMenuContent = GameStart.Build.Label("Content", menu.confirmMenuGO.transform);
			menu.confirmMenuYesButton = GameStart.Build.Button("Yes", menu.confirmMenuGO.transform, null, "Yes");
			menu.confirmMenuNoButton = GameStart.Build.Button("No", menu.confirmMenuGO.transform, null, "No");
		}
	}
}
