// Stand-in for part of the Unity engine: Component, Behaviour, MonoBehaviour (coroutines) and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Component forwards name and component lookups to its GameObject, and Behaviour tells the
	/// engine only when a MonoBehaviour's enabled flag actually changes. StartCoroutine runs a
	/// routine to its first yield at once, then registers it with both the engine and its owner
	/// only if it is unfinished. StopCoroutine marks it done.
	/// </summary>
	public class Component : Object {
		[NonSerialized] internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.m_Transform; } }

		internal override string GetName() { return m_GameObject.m_Name; }
		internal override void SetName(string value) { m_GameObject.m_Name = value; }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }

		public T GetComponentInChildren<T>() {
			T[] found = GetComponentsInChildren<T>();
			return found.Length > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

		public Component[] GetComponentsInChildren(Type t) {
			var found = new List<Component>();
			GameObject.CollectInChildren(m_GameObject, false, found);
			return found.FindAll(c => t.IsInstanceOfType(c)).ToArray();
		}
	}

	public class Behaviour : Component {
		[SerializeField] internal bool m_Enabled = true;

		public bool enabled {
			get { return m_Enabled; }
			set {
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (this is MonoBehaviour mb) Engine.EnabledChanged(mb);
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		internal readonly Messages m_Messages;
		internal bool m_Awoken;
		internal bool m_Started;
		// True between OnEnable and OnDisable: awake, enabled and active in the hierarchy.
		internal bool m_EnabledState;
		internal List<Coroutine> m_Coroutines;

		public MonoBehaviour() {
			m_Messages = Messages.For(GetType());
		}

		// Runs the routine up to its first yield at once, then on the engine's frames.
		public Coroutine StartCoroutine(IEnumerator routine) {
			if (!m_GameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(this);
			c.m_Stack.Push(routine);
			Engine.StepCoroutine(c);
			if (!c.m_Done) {
				Engine.coroutines.Add(c);
				(m_Coroutines ?? (m_Coroutines = new List<Coroutine>())).Add(c);
			}
			return c;
		}

		public void StopCoroutine(Coroutine routine) {
			if (routine == null) return;
			routine.m_Done = true;
			m_Coroutines?.Remove(routine);
		}
	}

	public sealed class Coroutine {
		internal readonly MonoBehaviour m_Owner;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal bool m_Done;
		internal long m_ReadyFrame;
		internal double m_ReadyTime;
		internal object m_WaitOn;

		internal Coroutine(MonoBehaviour owner) { m_Owner = owner; }
	}

	public sealed class WaitForSeconds {
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
}
