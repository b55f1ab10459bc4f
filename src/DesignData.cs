using UnityEngine;

public class DesignData : MonoBehaviour {
	public Mobs mobsDesign;
	// Use this for initialization
	void Start () {
		
	}
}
