// Stand-in for part of the Unity engine: UnityEngine.Object (null semantics of destroyed objects, Destroy,
// Instantiate, Find) and ScriptableObject.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		static int s_NextInstanceID;

		internal readonly int m_InstanceID = ++s_NextInstanceID;
		internal string m_Name = "";
		// Set when the object is really destroyed (at the end of the frame of the Destroy call); it then equals null.
		internal bool m_Destroyed;
		internal bool m_DestroyQueued;

		public string name {
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return m_Name; }
		internal virtual void SetName(string value) { m_Name = value; }

		public int GetInstanceID() { return m_InstanceID; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object other) { return (other == null || other is Object) && this == (Object)other; }
		public override int GetHashCode() { return m_InstanceID; }

		static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }

		public static bool operator ==(Object x, Object y) {
			bool xNull = IsNull(x), yNull = IsNull(y);
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		public static void Destroy(Object obj) {
			if (!IsNull(obj)) Engine.QueueDestroy(obj);
		}

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (IsNull(go) || go.m_Scene == null) return;
			Engine.SetScene(go.m_Transform.root.gameObject, Engine.ddolScene);
		}

		public static T Instantiate<T>(T original) where T : Object {
			return (T)Cloner.Clone(original, null, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			return (T)Cloner.Clone(original, position, rotation);
		}

		public static Object[] FindObjectsOfType(Type type) { return Found(type).ToArray(); }

		public static Object FindObjectOfType(Type type) { return Found(type).FirstOrDefault(); }

		// Components (or GameObjects) of active objects in the loaded scenes, base classes and interfaces included.
		internal static IEnumerable<Object> Found(Type type) {
			foreach (GameObject go in Engine.LiveGameObjects()) {
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (Component c in go.m_Components) {
					if (type.IsInstanceOfType(c)) yield return c;
				}
			}
		}

		public static T FindObjectOfType<T>() where T : Object {
			return (T)FindObjectOfType(typeof(T));
		}
	}

	public class ScriptableObject : Object {
		// Unity sends Awake and OnEnable to a new instance.
		public static T CreateInstance<T>() where T : ScriptableObject {
			var so = (T)Activator.CreateInstance(typeof(T), true);
			Engine.AwakeScriptable(so);
			return so;
		}
	}
}
