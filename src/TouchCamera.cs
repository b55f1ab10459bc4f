/*
 * Turns touch input into camera control. A single finger held past HoldingTime pans the camera
 * within bounds derived from the level size. Two fingers pan, pinch-zoom and, when enableRotation
 * is set, rotate. Any moving gesture disables CameraFollowChar and sets hasChanged. All input is
 * ignored while the UI is taking touches.
 */
using UnityEngine;

public class TouchCamera : MonoBehaviour
{

	/// <summary>
	/// In seconds; a single finger must stay down this long before it pans.
	/// </summary>
	public const float HoldingTime = 0.2f;
	/// <summary>
	/// Last sampled touch positions. A null entry means there is no prior sample, and a non-null
	/// second entry means the last frame was a two-finger gesture.
	/// </summary>
	Vector2?[] oldTouchPositions = {
		null,
		null
	};
	Vector2 oldTouchVector;
	float oldTouchDistance;


	public float panLeft;
	public float panBottom;
	public float panRight;
	public float panTop;

	public bool enableRotation;

	/// <summary>
	/// Set once the user moves the camera; nothing in this class clears it.
	/// </summary>
	public bool hasChanged = false;

	float ticker = 0f;
	
	public int borderCellsAllowed = 10;
	public float minOrthSize = 1f;
	public float maxOrthSize = 14f;


	void updateCameraBounds(){
		
		float levelCenterWidth = World.instance ? World.TileSize*World.instance.getLevel().width() : 10; //if the world exists then use its size
		float levelCenterHeight = World.instance ? World.TileSize*World.instance.getLevel().height() : 10;
		float levelCenterX = levelCenterWidth/2f - World.TileSize; //0.32 is cell width 
		float levelCenterY = levelCenterHeight/2f - World.TileSize;
		
		//check the objective orthographic size if it were calculated without considering level bound
		float objectiveOrthSize = Camera.main.orthographicSize - borderCellsAllowed*World.TileSize; //taking into account just the cells on the left and right
		// When the view is taller than the level, panBottom and panTop both equal levelCenterY,
		// which locks vertical panning.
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


	void Update() {
		// Bounds and touch samples are not updated while the UI is taking touches.
		if (UI.ClickBlockCount > 0 || World.touchOnUI) {
			return;
		}


		updateCameraBounds();
		Camera camera = Camera.main;

		// Lifting all fingers clears the samples and the hold timer.
		if (Input.touchCount == 0) {
			oldTouchPositions[0] = null;
			oldTouchPositions[1] = null;

			ticker = 0f;
		} else if (Input.touchCount == 1) {

			// The timer resets only when every finger lifts. Dropping from two fingers to one
			// therefore needs no new hold.
			ticker += Time.deltaTime;

			// The first single-touch frame, or the first one after a two-finger gesture, only
			// records a baseline so the camera does not jump.
			if (oldTouchPositions[0] == null || oldTouchPositions[1] != null) {
				oldTouchPositions[0] = Input.GetTouch(0).position;
				oldTouchPositions[1] = null;

			} else if (ticker > HoldingTime) {

				Vector2 newTouchPosition = Input.GetTouch(0).position;
				// Twice the orthographic size over the pixel height gives world units per pixel.
				// With size 5 at 1000 px, a 50 px drag moves the camera 0.5 in the opposite
				// direction, so the content follows the finger.
				transform.position += transform.TransformDirection((Vector3)((oldTouchPositions[0] - newTouchPosition) * camera.orthographicSize / camera.pixelHeight * 2f));


				// Keeps the camera centre within the pan bounds while keeping its depth.
				transform.position = new Vector3(Mathf.Clamp(transform.position.x, panLeft, panRight), 
				                                 Mathf.Clamp(transform.position.y, panBottom, panTop), 
				                                 transform.position.z);

				oldTouchPositions[0] = newTouchPosition;

				// Only a moving finger detaches the follow camera, so a still hold leaves it
				// active.
				if (Input.GetTouch(0).phase == TouchPhase.Moved) {
					Camera.main.GetComponent<CameraFollowChar>().enabled = false;
					hasChanged = true;
				}
			}

		} else {
			// The first two-finger frame records a baseline only.
			if (oldTouchPositions[1] == null) {
				oldTouchPositions[0] = Input.GetTouch(0).position;
				oldTouchPositions[1] = Input.GetTouch(1).position;
				oldTouchVector = (oldTouchPositions[0] - oldTouchPositions[1]).Value;
				oldTouchDistance = oldTouchVector.magnitude;
			} else {
				Vector2 screen = new Vector2(camera.pixelWidth, camera.pixelHeight);
				Vector2[] newTouchPositions = {
					Input.GetTouch(0).position,
					Input.GetTouch(1).position
				};
				Vector2 newTouchVector = newTouchPositions[0] - newTouchPositions[1];
				float newTouchDistance = newTouchVector.magnitude;

				// The sum of two positions minus the screen size is twice the midpoint's offset
				// from the centre. This moves the camera onto the world point under the old pinch
				// midpoint at the old size.
				transform.position += transform.TransformDirection((Vector3)((oldTouchPositions[0] + oldTouchPositions[1] - screen) * camera.orthographicSize / screen.y));

				if (enableRotation) {
					// The cross product over both lengths is the sine of the turn between the
					// finger vectors. It is clamped for Asin and converted to degrees.
					transform.localRotation *= Quaternion.Euler(new Vector3(0, 0, Mathf.Asin(Mathf.Clamp((oldTouchVector.y * newTouchVector.x - oldTouchVector.x * newTouchVector.y) / oldTouchDistance / newTouchDistance, -1f, 1f)) / Mathf.Deg2Rad));
				}


				// Spreading the fingers from 100 px to 200 px halves the size, for example from 6
				// to 3, which zooms in within minOrthSize and maxOrthSize.
				camera.orthographicSize *= oldTouchDistance / newTouchDistance;
				camera.orthographicSize = Mathf.Clamp(camera.orthographicSize, 
				                                      minOrthSize, maxOrthSize);
				// Steps back by the new midpoint's offset at the new size, so the pinched world
				// point ends up under the fingers.
				transform.position -= transform.TransformDirection((Vector3)((newTouchPositions[0] + newTouchPositions[1] - screen) * camera.orthographicSize / screen.y));

				// These become the baseline for the next frame's deltas.
				oldTouchPositions[0] = newTouchPositions[0];
				oldTouchPositions[1] = newTouchPositions[1];
				oldTouchVector = newTouchVector;
				oldTouchDistance = newTouchDistance;

				//also deactivade "follow" camera
				if (Input.GetTouch(0).phase == TouchPhase.Moved) {
					// Only the first finger's phase is checked.
					Camera.main.GetComponent<CameraFollowChar>().enabled = false;
					hasChanged = true;
				}
			}
		}
		//End of the touchInput
	}
}
