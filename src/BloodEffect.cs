using UnityEngine;
using DG.Tweening;

public class BloodEffect : MonoBehaviour 
{
	public Sprite[] bloodSprites;
	
	[SerializeField] bool hasPunchAnim = true;

	void Start () 
	{
		SpriteRenderer spr = GetComponent<SpriteRenderer>();
		spr.sprite = bloodSprites[Random.Range(0, bloodSprites.Length)];
		
		//Do a little scale punch above the target so they get more attention.
		Sequence mySequence = DOTween.Sequence();

		if (hasPunchAnim) {
			mySequence.Append (transform.DOPunchScale( new Vector3(0.2f,0.2f,0.2f), 0.3f, 1, 2));
		}

		mySequence.AppendInterval (2f);
		
		mySequence.Append (spr.DOFade (0, 2f));
		
		mySequence.AppendCallback(removeSelf);

	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	void removeSelf()
	{
		Destroy(gameObject);
	}
}
