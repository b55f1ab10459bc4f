/*
 * Plays music on one AudioSource and effects on a pool of at most MaxSE sources, finding clips by
 * name in dictionaries that Awake fills from the Inspector lists and the AutoLoadAudio resource
 * folders; every play and stop call needs Awake to have run. Volumes and a global pause flag are
 * loaded from PlayerPrefs at start and saved by the change methods, and while paused, play calls
 * return without sound.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class AudioManager : SingletonMonoBehaviour<AudioManager>
{


    [Header("Put audio files in /Resources/AutoLoadAudio dir to load them automatically")]
    public List<AudioClip> BGMList;
    public List<AudioClip> SEList;
    public int MaxSE = 16;     //include loop play
    /// <summary>
    /// Overwritten in Awake by LoadPref, which falls back to 1.0, not these values, when no
    /// preference is stored.
    /// </summary>
    public float bgmVolume = 0.7f;
    public float seVolume = 1;


    private AudioSource bgmSource;
    private List<AudioSource> seSources;

    private Dictionary<string, AudioClip> bgmDict;
    private Dictionary<string, AudioClip> seDict;

    private static Coroutine fadeOutCoroutine = null;
  

    public void Awake()
    {


        // A second instance removes only this component, not its GameObject, and skips all setup.
        if (this != SingletonMonoBehaviour<AudioManager>.Instance)
        {
            Destroy(this);
            return;
        }

        DontDestroyOnLoad(this.gameObject);

        //Set up listener if there is no active listener
        if (FindObjectsOfType(typeof(AudioListener)).All(o => ((AudioListener)o).enabled == false))
        {
            // All() is also true when no listener exists at all, so a scene without one gets one
            // here.
            gameObject.AddComponent<AudioListener>();
        }

        bgmSource = gameObject.AddComponent<AudioSource>();

        seSources = new List<AudioSource>();

        bgmDict = new Dictionary<string, AudioClip>();
        seDict = new Dictionary<string, AudioClip>();


        // Keys clips by name and keeps the first one added, so an Inspector clip wins over an
        // auto-loaded clip of the same name.
        Action<Dictionary<string, AudioClip>, AudioClip> addClipDict = (dict, c) =>
        {
            if (!dict.ContainsKey(c.name))
            {
                dict.Add(c.name, c);
            }
        };




        BGMList.ForEach(bgm => addClipDict(bgmDict, bgm));
        SEList.ForEach(se => addClipDict(seDict, se));


        //Auto Load
        UnityEngine.Object[] autoLoadBGM = Resources.LoadAll("AutoLoadAudio/BGM", typeof(AudioClip));
        foreach (UnityEngine.Object o in autoLoadBGM)
        {
            addClipDict(bgmDict, o as AudioClip);
            Debug.Log("AudioManager auto loaded BGM: " + o.name);
        }

        UnityEngine.Object[] autoLoadSE = Resources.LoadAll("AutoLoadAudio/SE", typeof(AudioClip));
        foreach (UnityEngine.Object o in autoLoadSE)
        {
            addClipDict(seDict, o as AudioClip);
        }
        Debug.Log("AudioManager auto loaded " + autoLoadSE.Count() + " SE files.");

        // Runs last so stored preferences replace the serialized volume values.
        LoadPref();

    }

    public void LoadPref()
    {

        bgmVolume = PlayerPrefs.GetFloat("bgm_vol", 1.0f);
        seVolume = PlayerPrefs.GetFloat("se_vol", 1.0f);

        AudioListener.pause = PlayerPrefs.GetInt("au_on", 1) == 1 ? false : true;
        Debug.Log("AudioListener.pause" + AudioListener.pause);
    }

    public void SavePref()
    {

        PlayerPrefs.SetFloat("bgm_vol", bgmVolume);
        PlayerPrefs.SetFloat("se_vol", seVolume);

        PlayerPrefs.SetInt("au_on", AudioListener.pause ? 0 : 1);

        PlayerPrefs.Save();
    }


    public void switchSound(bool isPaused)
    {
        AudioListener.pause = isPaused;
        SavePref();
    }

    public bool isPaused()
    {
        return AudioListener.pause;
    }

    public bool IsPlayingSE(string seName)
    {
        // Only pooled sources are checked; sources made by PlaySEonObject are not in seSources.
        for (int i = 0; i < seSources.Count; i++)
        {
            if (seSources[i].clip.name == seName && seSources[i].isPlaying) return true;
        }

        return false;
    }

    public bool IsPlayingBgm()
    {
        return bgmSource.isPlaying;
    }

    public void StopSE(string seName, bool stopAll = false)
    {
        for (int i = 0; i < seSources.Count; i++)
        {
            if (seSources[i].clip.name == seName && seSources[i].isPlaying)
            {
                Debug.Log("stop play :" + seName);
                seSources[i].Stop();
                // Without stopAll only the first playing match stops, e.g. two copies of a looping
                // effect leave one running.
                if (!stopAll) break;

            }
        }
    }


    public void PlaySE(string seName, bool looping = false)
    {
        if (isPaused()) return;

        if (!seDict.ContainsKey(seName))
        {
            throw new System.ArgumentException(seName + " not found", "seName");
        }

        // 再生中でないAudioSourceを探す
        AudioSource source = seSources.FirstOrDefault(s => !s.isPlaying);

        // すべて再生中ならAudioSourceを作る
        if (source == null)
        {
            // Cap reached with every source busy: the effect is dropped and only logged.
            if (seSources.Count >= MaxSE)
            {
                Debug.Log("SE AudioSource is full");
                return;
            }

            source = gameObject.AddComponent<AudioSource>();
            seSources.Add(source);
        }

        // 探したAudioSourceに再生したいAudioClipを設定して再生
        source.clip = seDict[seName];
        // Volume is taken at play time, so ChangeSeVolume affects only effects started afterward.
        source.volume = seVolume;
        source.loop = looping;
        source.Play();
    }



    public AudioSource PlaySEonObject(GameObject obj, string seName, bool looping = false)
    {

        // Returns null when paused, so callers must check before using the source.
        if (isPaused()) return null;

        if (!seDict.ContainsKey(seName))
        {
            throw new System.ArgumentException(seName + " not found", "seName");
        }

        // Reuses the object's existing AudioSource, replacing any clip it was playing; this source
        // is not added to the pool, so MaxSE and StopSE() ignore it.
        AudioSource source = obj.GetComponent<AudioSource>();

        if (source == null)
        {
            source = obj.AddComponent<AudioSource>();
        }

        // 探したAudioSourceに再生したいAudioClipを設定して再生
        source.clip = seDict[seName];
        source.volume = seVolume;
        source.loop = looping;
        source.Play();

        return source;
    }

    public void StopSE()
    {
        seSources.ForEach(s => s.Stop());
    }

    public void PlayBGM(string bgmName, bool looping = true)
    {
        if (isPaused()) return;

        if (!bgmDict.ContainsKey(bgmName))
        {
            throw new System.ArgumentException(bgmName + " not found", "bgmName");
        }


        // Cancels a running fade so it cannot keep lowering and then stop the new track.
        if (fadeOutCoroutine != null)
        {
            StopCoroutine(fadeOutCoroutine);
        }

        bgmSource.Stop();

        // 再生したいAudioClipを設定して再生
        bgmSource.clip = bgmDict[bgmName];
        // Resets volume, undoing any partial fade left by the cancelled coroutine.
        bgmSource.volume = bgmVolume;
        bgmSource.loop = looping;
        bgmSource.Play();
    }


    public void StopBGM(float fadeOutTime = -1)
    {
        Debug.Log("StopBGM");

        // The default -1, or any value not above zero, stops at once and clears the clip.
        if (fadeOutTime > 0)
        {
            fadeOutCoroutine = StartCoroutine(FadeOut(bgmSource, fadeOutTime));
        }
        else
        {
            bgmSource.Stop();
            bgmSource.clip = null;
        }


    }

    public void ChangeBgmVolume(float v)
    {
        bgmVolume = v;
        bgmSource.volume = bgmVolume;
        SavePref();
      
    }

    public void ChangeSeVolume(float v)
    {
        seVolume = v;
        SavePref();
    }



    public static IEnumerator FadeOut(AudioSource audioSource, float FadeTime)
    {
        float startVolume = audioSource.volume;

        // Linear fade: each frame removes startVolume*deltaTime/FadeTime, so 0.7 over 2 s drops
        // 0.35 per second and reaches zero in about 2 s.
        while (audioSource.volume > 0)
        {
            audioSource.volume -= startVolume * Time.deltaTime / FadeTime;
            yield return null;
        }

        audioSource.Stop();
        // Restores the starting volume after stopping so the next play is not silent.
        audioSource.volume = startVolume;
        fadeOutCoroutine = null;
    }

    public static IEnumerator FadeIn(AudioSource audioSource, float FadeTime)
    {
        float volumePerFadeTime = 0.2f;

        audioSource.volume = 0;
        audioSource.Play();
        // Rises 0.2*deltaTime/FadeTime per frame, so reaching 1.0 takes about five times FadeTime,
        // e.g. 5 s for FadeTime 1.
        while (audioSource.volume < 1.0f)
        {
            audioSource.volume += volumePerFadeTime * Time.deltaTime / FadeTime;
            yield return null;

        }


        audioSource.volume = 1.0f;
    }




}
