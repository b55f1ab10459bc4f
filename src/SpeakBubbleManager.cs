/*
 * Queues text bubbles that follow a Transform and shows them so that one speaker never has two
 * queued bubbles open at once. addSpeakContent pushes a BubbleDesc to the front of speakContents,
 * and Update scans from the back so the oldest waiting entry is tried first. A non-modal entry
 * waits until its own transform leaves currentSpeakers, and a modal one waits until that set is
 * empty. The text overload of speak spawns a pooled bubble under this object and marks the speaker
 * busy. It frees the speaker with the close animation 0.1 seconds before the pool takes the bubble
 * back.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

using DG.Tweening;

public class SpeakBubbleManager : MonoBehaviour 
{
	public GameObject speakBubblePrefab;

    public GameObject equipmentBrokenBubble;
    public GameObject turnFormBubble;

    public enum BubbleType
    {
        EquipBroken
    }

    /// <summary>
    /// The newest entry is at index 0 and the oldest at the end; an entry leaves only when Update
    /// shows it.
    /// </summary>
    List<BubbleDesc> speakContents = new List<BubbleDesc>();

    public class BubbleDesc
    {
        public Transform transform;
        public string content;
        public float time;
        public bool isModal;

        public BubbleDesc(Transform followTrans, string content, float time, bool isModal = false)
        {
            this.transform = followTrans;
            this.content = content;
            this.time = time;
            this.isModal = isModal;
        }
    }


    HashSet<Transform> currentSpeakers = new HashSet<Transform>();

    void Start()
    {

    }

	void Update()
    {
        if (speakContents.Count > 0)
        {
            for (int i = speakContents.Count - 1; i >= 0; i--)
            {
                var desc = speakContents[i];
                // && binds tighter than ||, so this reads (modal and nobody speaking) or (not
                // modal and this speaker free). speak adds the speaker at once, so a second entry
                // for the same transform in this pass waits for a later frame.
                if (desc.isModal &&  currentSpeakers.Count==0 || !desc.isModal && !currentSpeakers.Contains(desc.transform))
                {
                    speak(desc);
                    speakContents.RemoveAt(i);
                }
            }
        }
    }

    public void addSpeakContent(Transform followTrans, string content, bool isModal, float time)
    {
        speakContents.Insert(0, new BubbleDesc(followTrans, content, time, isModal));
    }

    GameObject speak(BubbleDesc desc)
    {
        return speak(desc.transform, desc.content, desc.time);
    }

    public GameObject speak(Transform followTrans, string content, float time = 1.5f)
    {
        var clone = TrashMan.spawn(speakBubblePrefab);
        clone.transform.SetParent(transform, false);

        SpeakBubble bubble = clone.GetComponent<SpeakBubble>();
        bubble.setup(followTrans, content);

        currentSpeakers.Add(followTrans);

        Sequence seq = DOTween.Sequence();
        seq.AppendCallback(() =>
        {
            bubble.playCloseAnim();

            currentSpeakers.Remove(followTrans);
        }).SetDelay(time - 0.1f);

        TrashMan.despawnAfterDelay(clone, time);

        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("text_readout");
        return clone;
    }


    /// <summary>
    /// Bubbles of a preset type last a fixed 1.5 seconds and are not added to currentSpeakers, so
    /// they neither wait for queued text nor hold it back.
    /// </summary>
    public GameObject speak(Transform followTrans, BubbleType type)
    {
        GameObject prefab = null;
        switch (type)
        {
            case BubbleType.EquipBroken:
                prefab = equipmentBrokenBubble;
                break;
        }

        var clone = TrashMan.spawn(prefab);
        clone.transform.SetParent(transform, false);

        SpeakBubble bubble = clone.GetComponent<SpeakBubble>();
        bubble.setup(followTrans, string.Empty);

        Sequence seq = DOTween.Sequence();
        seq.AppendCallback(() =>
        {
            bubble.playCloseAnim();
        }).SetDelay(1.4f);

        TrashMan.despawnAfterDelay(clone, 1.5f);

        return clone;
    }

}
