/*
 * Loads the scene named in the static targetSceneName in the background after a short pause, and
 * can hold its activation until the background image fades out. Start always runs the load without
 * the fade. transout and WaitForSceneLoad form the fade path (the scene is loaded additively): they
 * activate the new scene and then unload the scene named loading.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.UI;

public class LoadingScene : MonoBehaviour {
    public Image bg;
    /// <summary>
    /// Must be set before this scene loads, because Start reads it only once.
    /// </summary>
    public static string targetSceneName;
    void Awake() {
    }

	void Start () {
        StartCoroutine(LoadNewSceneAsync(targetSceneName, false));
	}
	
	void Update () {
		
	}
    IEnumerator LoadNewSceneAsync(string sceneName, bool enableTransOut) {
        //The Application loads the Scene in the background as the current Scene runs.
        yield return new WaitForSeconds(0.5f);
        AsyncOperation async  = SceneManager.LoadSceneAsync(sceneName, enableTransOut ? LoadSceneMode.Additive : LoadSceneMode.Single);
        if (enableTransOut) {
            async.allowSceneActivation = false;
            while (!async.isDone) {
                Debug.Log("async.progress: " + async.progress);

                // While activation is held, Unity stops progress at 0.9, so this value marks the
                // point where only activation remains.
                if (async.progress == 0.9f) {
                    transout(async);
                    break;
                }
                yield return null;
            }
        }

        while (!async.isDone) {
            yield return null;
        }
    }
    public void transout(AsyncOperation async) {
        Debug.Log("anim start");
        bg.DOFade(.0f, 3.5f).OnComplete(() => {
            Debug.Log("anim finish");
            async.allowSceneActivation = true; // release loading after anim

            Scene scene = SceneManager.GetSceneByName(targetSceneName);
            StartCoroutine(WaitForSceneLoad(scene));
        });
    }


    public IEnumerator WaitForSceneLoad(Scene scene)
    {
        while (!scene.isLoaded)
        {
            yield return null;
        }
        Debug.Log("Setting active scene..");
        SceneManager.SetActiveScene(scene);
        SceneManager.UnloadSceneAsync("loading");
    }
}
