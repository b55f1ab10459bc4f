// Stand-in for part of the Unity engine: UnityEngine.EventSystems. There is no UI raycasting here: the pointer is
// never over UI (buttons are pressed by the start program's commands).
using System.Collections.Generic;

namespace UnityEngine.EventSystems {
	public class EventSystem : MonoBehaviour {
		public static EventSystem current { get; internal set; }

		public GameObject currentSelectedGameObject { get { return null; } }

		public bool IsPointerOverGameObject() { return false; }
		public bool IsPointerOverGameObject(int pointerId) { return false; }

		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) {
			raycastResults.Clear();
		}

		void OnEnable() { current = this; }

		void OnDisable() {
			if (current == this) current = null;
		}
	}

	public class PointerEventData {
		public PointerEventData(EventSystem eventSystem) { }

		public Vector2 position { get; set; }
	}

	public struct RaycastResult { }
}
