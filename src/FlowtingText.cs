/*
 * Pooled floating text: pop shows it at a position and makes it rise by moveY with an ease-out.
 * After 1.2 seconds it fades, then it hides, restores its scale and returns to the TrashMan pool.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FlowtingText : MonoBehaviour
{
		Text textComp;
		public float moveY = 0.5f;
		void Awake ()
		{
				gameObject.SetActive (false);
				textComp = GetComponent<Text> ();
		}

		// Update is called once per frame
		void Update ()
		{
		}

		public void pop (Vector2 pos, string str, Color color, bool bump)
		{
				gameObject.SetActive (true);

				RectTransform rt = transform.GetComponent<RectTransform> ();
				rt.anchoredPosition = pos;
				textComp.text = str;
				textComp.color = color;
				float time = 1.5f;
				Vector3 originLocalScale = rt.localScale;
				if (bump) {
						// Bump doubles the scale, punches it and shortens the rise to half a
						// second; the original scale was captured just before, so the reused
						// object is reset afterwards.
						rt.localScale = rt.localScale * 2;
						rt.DOPunchScale (new Vector3 (rt.localScale.x * 2, rt.localScale.y * 2, rt.localScale.z), 0.3f, 1, 1);
						time = 0.5f;
				}
				rt.DOAnchorPosY (rt.anchoredPosition.y + moveY, time)
						.SetEase (Ease.OutExpo);
				textComp
						.DOFade (0f, 0.3f)
						.SetDelay (1.2f)
						.OnComplete (() => {
				textComp.DOComplete ();
				gameObject.SetActive (false);
				rt.localScale = originLocalScale;
				TrashMan.despawn (gameObject);
		});
		}
}
