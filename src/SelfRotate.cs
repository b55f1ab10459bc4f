/*
 * Spins the object about its Z axis at 300 degrees per second, independent of frame rate.
 */
using UnityEngine;

public class SelfRotate : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    transform.Rotate(0f, 0f, 300f * Time.deltaTime);
	}
}
