/*
 * Cycles the camera through four zoom steps, each mapped to an orthographic size. The choice is
 * kept in PlayerPrefs under "zoom_level". A static event announces the step's label. Start loads
 * the saved step and applies it, and switchZoomLevel advances, applies and saves.
 */
using UnityEngine;

public class CameraZoomLevel : MonoBehaviour 
{
	
	/// <summary>
	/// Indexed by the ZoomLevel value, in step with zoomLevelOrthoSizes.
	/// </summary>
	string[] ZoomLevelNames = new string[]{"50%","100%","200%","400%"};

	public 	ZoomLevel zoomLevel = ZoomLevel.x1;

	//	tune this value so character remains a constant scale .. 
	float[] zoomLevelOrthoSizes = new float[]{
		1.8f,	// 50%	
		2.3f,	// 100%		
		4.3f,	// 200%
		7f		// 400%
	};	

	public enum ZoomLevel 
	{
		x0_point_5=0,
		x1,
		x2,
		x4
	};

	void Awake()
	{
	} 

	void Start () 
	{
		Debug.Log("screen height:" + Screen.height);
		LoadPref();
		UpdateCamera();
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void switchZoomLevel()
	{ 
		// Stepping past x4 wraps back to x0_point_5.
		zoomLevel = (ZoomLevel)((int)zoomLevel + 1);
		if(zoomLevel > ZoomLevel.x4) {
			zoomLevel = ZoomLevel.x0_point_5;
		}
		UpdateCamera();
		SavePref();
	}

	void UpdateCamera()
	{
		GetComponent<Camera>().orthographicSize = zoomLevelOrthoSizes[(int)zoomLevel];
		// The event is null when nothing has subscribed.
		if(OnZoomChanged!=null)OnZoomChanged(ZoomLevelNames[(int)zoomLevel]);
	}

	public void LoadPref()
	{
		// The stored int is cast without a range check, so it must be 0 to 3 for UpdateCamera's
		// array lookups.
		this.zoomLevel = (ZoomLevel)PlayerPrefs.GetInt("zoom_level", (int)ZoomLevel.x1);
	}

	public void SavePref()
	{
		PlayerPrefs.SetInt("zoom_level", (int)zoomLevel);
		PlayerPrefs.Save();
	}

	public delegate void OnZoomChangeDelegate(string zoomlevel);

	/// <summary>
	/// Static, so subscribers hear zoom changes from any instance without holding a reference to
	/// it.
	/// </summary>
	public static event OnZoomChangeDelegate OnZoomChanged;

}
