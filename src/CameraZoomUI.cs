/*
 * Shows the current zoom label in a child Text by listening to the static zoom event from Awake
 * until OnDestroy.
 */
using UnityEngine;

public class CameraZoomUI : MonoBehaviour 
{
	void Awake () 
	{
		CameraZoomLevel.OnZoomChanged += updateText;
	}
	
	void OnDestroy () 
	{
		// The static event would otherwise keep calling this handler after the object is
		// destroyed.
		CameraZoomLevel.OnZoomChanged -= updateText;
	}

	void updateText(string zoomLevelName)
	{
		GetComponentInChildren<UnityEngine.UI.Text>().text = zoomLevelName;
	}

	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
