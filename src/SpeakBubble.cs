/*
 * A speech bubble that shows text and copies a followed transform's position every frame. setup
 * sets the target and text and plays a 0.1-second DOTween pop from scale 0 to 1. playCloseAnim
 * shrinks the bubble back to 0 over the same time but leaves the object active.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SpeakBubble : MonoBehaviour {
    private Transform followTransform = null;

    [SerializeField] private Text text = null;
    [SerializeField] private Image bubbleImage = null;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    // With no target the bubble stays where it is. Otherwise the world position is copied with
	    // no offset.
	    if (followTransform != null) {
            transform.position = followTransform.position;
        }
	}

    public void setup(Transform follow_trans, string content) {
        followTransform = follow_trans;

        // The text field is optional here, but bubbleImage is used without a null check in the pop
        // animation.
        if (text != null) {
            text.text = content;
        }

        playPopAnim();
    }

    private void playPopAnim() {
        // Starting from zero makes each setup replay the full pop, even on a bubble that is
        // already showing.
        bubbleImage.rectTransform.localScale = Vector3.zero;
        bubbleImage.rectTransform.DOScale(1f, 0.1f);
    }

    public void playCloseAnim() {
        bubbleImage.rectTransform.DOScale(0f, 0.1f);
    }
}
