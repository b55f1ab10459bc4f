// Stand-in for part of the Unity engine: GameObject (components, activation, lookup by name).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		// The scene the object lives in; null for an asset (a prefab made by EngineHost.CreatePrefab and its children).
		internal SceneData m_Scene;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) {
			m_Name = name;
			m_Scene = Engine.activeScene;
			Engine.Attach(this, new Transform());
			Engine.gameObjects.Add(this);
		}

		public Transform transform { get { return m_Transform; } }

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy {
			get {
				GameObject go = this;
				while (true) {
					if (!go.m_ActiveSelf) return false;
					Transform parent = go.m_Transform.m_Parent;
					if ((object)parent == null) return true;
					go = parent.m_GameObject;
				}
			}
		}

		public void SetActive(bool value) {
			if (m_ActiveSelf == value) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			bool now = activeInHierarchy;
			if (was != now) Engine.ActivationChanged(this, now);
		}

		public T AddComponent<T>() where T : Component {
			return (T)Engine.AddComponent(this, typeof(T));
		}

		public Component AddComponent(Type componentType) {
			return Engine.AddComponent(this, componentType);
		}

		public T GetComponent<T>() {
			foreach (Component c in m_Components) {
				if (c is T t) return t;
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			var found = new List<T>();
			CollectInChildren(this, includeInactive, found);
			return found.ToArray();
		}

		// The object searched from is searched whatever its state; inactive children only with includeInactive.
		internal static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> found, bool self = true) {
			if (!includeInactive && !self && !go.activeInHierarchy) return;
			foreach (Component c in go.m_Components) {
				if (c is T t) found.Add(t);
			}
			foreach (Transform child in go.m_Transform.m_Children) {
				CollectInChildren(child.m_GameObject, includeInactive, found, false);
			}
		}

		// Active objects of the loaded scenes only.
		public static GameObject Find(string name) {
			foreach (GameObject go in Engine.LiveGameObjects()) {
				if (go.m_Name == name && go.activeInHierarchy) return go;
			}
			return null;
		}
	}
}
