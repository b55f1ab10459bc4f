/*
 * Hides the GameObject this component sits on whenever DeactivateByEvent is called.
 */
using UnityEngine;

public class DeactivateSelf : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void DeactivateByEvent() {
        this.gameObject.SetActive(false);
    }
}
