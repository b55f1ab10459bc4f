using UnityEngine;
using DG.Tweening;

public class Bullet : MonoBehaviour {

	public float flyingTime = 0.15f;

	// Use this for initialization
	void Awake () {
	}

	void Start()
	{
		TrailRenderer trail = GetComponent<TrailRenderer>();

		if(trail!=null)
		{	
			trail.sortingLayerName = "char";	
		}
	}

	// Update is called once per frame
	void Update () {
	}
}
