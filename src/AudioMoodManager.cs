/*
 * Static helpers that cut the current music at once and start a random non-looping "mood sting"
 * clip by name through AudioManager.
 */
using UnityEngine;

public class AudioMoodManager : MonoBehaviour
{
    private static float intervalToPlayBg;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    public static void playBgOnStart()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.StopBGM(-1);
        playBgRandomlyOnce();
    }

    public static void playBgOnEvent()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.StopBGM(-1);
        playBgRandomlyOnce();
    }

    public static void playBgRandomlyOnce()
    {
        // The built name must be a loaded BGM clip, or PlayBGM throws.
        SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("mood sting " + RandomExt.IntRange(1, 21), false);
    }


}
