// Small helpers the scene and prefab builders share: a named object under a parent, a text label, and a button wired as
// the editor would.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GameStart {
	public static class Build {
		public static GameObject Go(string name, Transform parent = null) {
			var go = new GameObject(name);
			if (parent != null)
				go.transform.SetParent(parent, false);
			return go;
		}

		public static T Add<T>(string name, Transform parent = null) where T : Component {
			return Go(name, parent).AddComponent<T>();
		}

		// A labelled button shows its label on a "Text" child.
		public static Button Button(string name, Transform parent, UnityAction onClick = null, string label = null) {
			var button = Add<Button>(name, parent);
			if (onClick != null)
				button.onClick.AddListener(onClick);
			if (label != null)
				Label("Text", button.transform, label);
			return button;
		}

		public static Text Label(string name, Transform parent, string text = "") {
			var label = Add<Text>(name, parent);
			label.text = text;
			return label;
		}
	}
}
