using UnityEngine;

/*
 * Camera to employ with a top-down viewpoint
 * Attach to the camera you wish to use
 * No field of view modification
*/
public class MouseZoomPan : MonoBehaviour {

	public int borderCellsAllowed = 10;
	public float minOrthSize = 1f;
	public float maxOrthSize = 14f;

	//for perspective camera
	public float perspectiveZoomSpeed = .5f;

	public float panLeft;
	public float panBottom;
	public float panRight;
	public float panTop;

	private bool isMouseDragging;
	private float dragTicker = 0;

	public bool cameraChanged = false;

	void updateCameraBounds(){
		
		float levelCenterWidth = World.instance ? World.TileSize*World.instance.getLevel().width() : 10; //if the world exists then use its size
		float levelCenterHeight = World.instance ? World.TileSize*World.instance.getLevel().height() : 10;
		float levelCenterX = levelCenterWidth/2f - World.TileSize; //0.32 is cell width 
		float levelCenterY = levelCenterHeight/2f - World.TileSize;
		
		//check the objective orthographic size if it were calculated without considering level bound
		float objectiveOrthSize = Camera.main.orthographicSize - borderCellsAllowed*World.TileSize; //taking into account just the cells on the left and right
		if(objectiveOrthSize > levelCenterHeight/2){ //limit ortho size to half the level height
			objectiveOrthSize = levelCenterHeight/2;
		}
		//check if delta Y would take over Camera bounds
		float deltaY = objectiveOrthSize*Screen.width/Screen.height;
		if(deltaY > levelCenterWidth/2){ //we check cameraSizeY, not the map size, because map size could be bigger for some reason
			deltaY = levelCenterWidth/2;             //the camera will be bigger than the level ORTHOGRAPHIC SIZE
		}
		
		panLeft = levelCenterX + deltaY - levelCenterWidth/2;
		panRight = levelCenterX + levelCenterWidth/2 - deltaY;
		
		panBottom = levelCenterY + objectiveOrthSize - levelCenterHeight/2;
		panTop = levelCenterY + levelCenterHeight/2 - objectiveOrthSize;
	}

	void Update () {
		updateCameraBounds();		
	}
}
