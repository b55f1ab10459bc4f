/*
 * Eases the camera toward a target transform each frame, keeping the camera's own depth. SetTarget
 * snaps the first step at once. Moves are skipped while the component is disabled, which is how
 * touch panning takes control.
 */
using UnityEngine;

public class CameraFollowChar : MonoBehaviour {
	public float additionalSize;

	Transform Target;

	protected virtual void OnEnable() {

	}

	public void SetTarget(Transform target){
		Target = target;
		if (Target != null){
			SetCameraToPosition(target.position);
		}
	}

	public void UpdatePosition (){
		if(Target != null){
				SetCameraToPosition (Target.position);
		}
	}

	protected virtual void SetCameraToPosition (Vector3 newPosition){
		//Z value needs to be the current transform's
		newPosition = new Vector3 (newPosition.x, newPosition.y, transform.position.z);
		
		//Tween positions
		newPosition = Vector3.Lerp (transform.position, newPosition, 0.1f);

		// Also guards calls from SetTarget while the component is disabled.
		if(enabled){
			transform.position = newPosition;
		}

	}

	protected virtual void Update(){
		UpdatePosition ();
	}
}
