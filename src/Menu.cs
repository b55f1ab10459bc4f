/*
 * Runs the title menu: it shows whether a saved run exists and summarises it, plays the studio
 * splash once per application run, and starts or resumes a run. Two save profiles exist, one with
 * no file postfix and one with ".simple", and loadSaveDataInfo picks which one GameLogic will use.
 * Starting a new run may erase existing saves after a confirmation dialog. It then goes through
 * the mode panel, records the chosen mode and hands over to the loading scene with "game" as its
 * target.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using System.IO;
using System.Collections;

public class Menu : MonoBehaviour {
    public Button loadButton;
    public Text infoText;
    public GameObject confirmMenuGO;
    public Text confirmMenuTitle;
    public Text confirmMenuContent;
    public Button confirmMenuYesButton;
    public Button confirmMenuNoButton;
    /// <summary>
    /// True while the splash plays; newGameChooseMode and loadGame ignore clicks until it is
    /// cleared.
    /// </summary>
    private bool isShowSplashScreens = false;
    /// <summary>
    /// Static, so it keeps its value when the menu scene is entered again, and the splash plays
    /// only on the first visit in each application run.
    /// </summary>
    private static bool isFirstTimeOfThisBoot = true;
    public Text earlyAccessText;

    public GameObject menuMainPanel;
    public GameObject menuModePanel;

    
	/// <summary>
	/// Runs as a coroutine so the splash can be drawn one frame at a time before the menu music
	/// starts.
	/// </summary>
	System.Collections.IEnumerator Start () {
        loadButton.gameObject.SetActive(saveDataExist(string.Empty) || saveDataExist(".simple"));
        string heroInfo = loadSaveDataInfo();
        infoText.text = heroInfo;
        confirmMenuGO.SetActive(false);
        earlyAccessText.gameObject.SetActive(Build.isEarlyAccess);

        if (isFirstTimeOfThisBoot) {
            isShowSplashScreens = true;
            Debug.Log("Showing splash screen");
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("studio_logo1", false);

            SplashScreen.Begin ();
            while (!SplashScreen.isFinished) {
                SplashScreen.Draw ();

                yield return null;
            }
            Debug.Log("Finished showing splash screen");
            isFirstTimeOfThisBoot = false;
            isShowSplashScreens = false;
        }

        SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("menu1", true);

        yield return null;
	}
	
	void Update () {
		
	}
    void showConfirmNewGameMenu(string title, string content, UnityEngine.Events.UnityAction yesAction, UnityEngine.Events.UnityAction noAction) {
        confirmMenuTitle.text = title;
        confirmMenuContent.text = content;
        // Listeners are cleared first so that reopening the dialog does not stack earlier yes and
        // no actions.
        confirmMenuYesButton.onClick.RemoveAllListeners();
        confirmMenuYesButton.onClick.AddListener(yesAction);
        confirmMenuNoButton.onClick.RemoveAllListeners();
        confirmMenuNoButton.onClick.AddListener(noAction);
        confirmMenuGO.SetActive(true);
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("popup_diag", false);
    }
    /// <summary>
    /// Plays "menu_no" on every close, including the close that follows a confirmed yes.
    /// </summary>
    void closeConfirmNewGameMenu() {
        confirmMenuGO.SetActive(false);
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("menu_no", false);
    }

    public void showMenuModePanel() {
        menuModePanel.SetActive(true);
        menuMainPanel.SetActive(false);
    }

    void showMenuMainPanel() {
        menuModePanel.SetActive(false);
        menuMainPanel.SetActive(true);
    }

    public void newGameChooseMode() {
        if (isShowSplashScreens)
            return;
        // Either profile counts as progress, and confirming erases both before the mode panel
        // opens.
        if (saveDataExist(string.Empty) || saveDataExist(".simple")) {
            showConfirmNewGameMenu("Are you sure to start a new game?",
                                   "This will erase your current game progress.",
                                   delegate {
                                       clearSaveData(string.Empty);
                                       clearSaveData(".simple");
                                       showMenuModePanel();
                                       closeConfirmNewGameMenu();
                                      SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("menu_yes", false);
                                   }, delegate {
                                       closeConfirmNewGameMenu();
                                       SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("menu_no", false);
                                   }
                                  );
        } else {
            showMenuModePanel();
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("menu_yes", false);
        }
    }

    public void newSimpleGame() {
        newGame(GameMode.Simple);
    }
    public void newNormalGame() {
        newGame(GameMode.Normal);
    }

    public void newGame(GameMode mode) {
        doNewGame(mode);
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("menu_yes", false);
    }

    void doNewGame(GameMode mode) {
        SingletonMonoBehaviour<AudioManager>.Instance.StopBGM();

        // The unpostfixed profile is always cleared; the ".simple" profile is cleared only for a
        // simple run.
        clearSaveData(string.Empty);
        if (mode == GameMode.Simple) {
            clearSaveData(".simple");
        }
        SingletonPersistMonoBehaviour<GameLogic>.Instance.IsNewGame = true;
        SingletonPersistMonoBehaviour<GameLogic>.Instance.gameMode = mode;
        // The mode key has no profile postfix, so both profiles share one stored mode.
        ES2.Save(mode, "mode");
        // Set before the scene load, because LoadingScene reads it in its Start.
        LoadingScene.targetSceneName = "game";
        SceneManager.LoadScene("loading");
        Analytics.CustomEvent("NewGame");
    }
    public void loadGame() {
        if (isShowSplashScreens)
            return;
        SingletonMonoBehaviour<AudioManager>.Instance.StopBGM();
        // Which profile is resumed was already set on GameLogic by loadSaveDataInfo when the menu
        // started.
        SingletonPersistMonoBehaviour<GameLogic>.Instance.IsNewGame = false;
        SingletonPersistMonoBehaviour<GameLogic>.Instance.gameMode = ES2.Load<GameMode>("mode");
        LoadingScene.targetSceneName = "game";
        SceneManager.LoadScene("loading");
        Analytics.CustomEvent("LoadGame");
    }
    bool saveDataExist(string profilePostfix) {
        // A profile counts as saved only when both its hero file and its d_n_q file exist.
        return ES2.Exists("hero.txt" + profilePostfix) && ES2.Exists("d_n_q.txt" + profilePostfix);
    }

    /// <summary>
    /// Builds a summary such as "Normal LVL:5 FLOOR:3" from the first int in the hero file and the
    /// stored deepest floor. When both profiles exist, the unpostfixed one wins. When neither
    /// exists, it returns an empty string.
    /// </summary>
    string loadSaveDataInfo() {
        string ret = string.Empty;
        if (saveDataExist(string.Empty)) {
            var mode = ES2.Load<GameMode>("mode");

            ret += mode.ToString();
            using (ES2Reader reader = ES2Reader.Create("hero.txt")) {
                int lvl = reader.Read<int>();
                ret += " LVL:" + lvl;
            }
            if (ES2.Exists("deepest")) {
                int deep = ES2.Load<int>("deepest");
                ret += " FLOOR:" + deep;
            }

            SingletonPersistMonoBehaviour<GameLogic>.Instance.profilePostfix = string.Empty;
        }
        else if (saveDataExist(".simple")) {
            var mode = ES2.Load<GameMode>("mode");
            ret += mode.ToString();
            using (ES2Reader reader = ES2Reader.Create("hero.txt.simple")) {
                int lvl = reader.Read<int>();
                ret += " LVL:" + lvl;
            }
            if (ES2.Exists("deepest.simple")) {
                int deep = ES2.Load<int>("deepest.simple");
                ret += " FLOOR:" + deep;
            }

            SingletonPersistMonoBehaviour<GameLogic>.Instance.profilePostfix = ".simple";
        }

        return ret;
    }

    public static void clearSaveData(string profilePostfix) {
        deleteSaveFile("deepest" + profilePostfix);
        deleteSaveFile("currentDepth" + profilePostfix);
        deleteSaveFile("hero.txt" + profilePostfix);
        deleteSaveFile("d_n_q.txt" + profilePostfix);
        // Level files run from 0 to Design.TotalLevel inclusive and carry no postfix, so clearing
        // either profile removes all of them.
        for (int i = 0; i <= Design.TotalLevel; i++) {
            deleteSaveFile("level" + i + ".txt");
        }
    }

    private static void deleteSaveFile(string fileName) {
        if (ES2.Exists(fileName)) {
            ES2.Delete(fileName);
        }
    }
}
