// Stand-in for part of the Unity engine: Transform (hierarchy, local and world position, rotation and scale),
// RectTransform and RectTransformUtility.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component, IEnumerable {
		[SerializeField] internal Vector3 m_LocalPosition;
		[SerializeField] internal Quaternion m_LocalRotation = Quaternion.identity;
		[SerializeField] internal Vector3 m_LocalScale = Vector3.one;
		[NonSerialized] internal Transform m_Parent;
		[NonSerialized] internal List<Transform> m_Children = new List<Transform>();

		public Vector3 localPosition {
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Quaternion localRotation {
			get { return m_LocalRotation; }
			set { m_LocalRotation = value; }
		}

		public Vector3 localScale {
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Vector3 position {
			get { return (object)m_Parent == null ? m_LocalPosition : m_Parent.ToWorld(m_LocalPosition); }
			set { m_LocalPosition = (object)m_Parent == null ? value : m_Parent.ToLocal(value); }
		}

		public Quaternion rotation {
			get { return (object)m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = (object)m_Parent == null ? value : m_Parent.rotation.Inverse() * value; }
		}

		/// <summary>
		/// Internal in this stub, while Unity exposes lossyScale publicly; here it only multiplies
		/// the scales of the parent chain.
		/// </summary>
		internal Vector3 lossyScale {
			get { return (object)m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		internal Transform root {
			get {
				Transform t = this;
				while ((object)t.m_Parent != null) t = t.m_Parent;
				return t;
			}
		}

		// A point in this transform's space to world space, through every parent.
		internal Vector3 ToWorld(Vector3 p) {
			Vector3 v = m_LocalPosition + m_LocalRotation.Rotate(Vector3.Scale(m_LocalScale, p));
			return (object)m_Parent == null ? v : m_Parent.ToWorld(v);
		}

		internal Vector3 ToLocal(Vector3 world) {
			Vector3 v = (object)m_Parent == null ? world : m_Parent.ToLocal(world);
			v = m_LocalRotation.Inverse().Rotate(v - m_LocalPosition);
			return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public Transform parent {
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform parent, bool worldPositionStays) {
			if ((object)parent == m_Parent) return;
			Vector3 wp = position;
			Quaternion wr = rotation;
			Vector3 ws = lossyScale;
			bool wasActive = m_GameObject.activeInHierarchy;
			m_Parent?.m_Children.Remove(this);
			m_Parent = parent;
			parent?.m_Children.Add(this);
			if (worldPositionStays) {
				position = wp;
				rotation = wr;
				Vector3 ps = (object)parent == null ? Vector3.one : parent.lossyScale;
				m_LocalScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			Engine.ParentChanged(m_GameObject, wasActive);
		}

		// A direct child by name, or a path of names separated by '/'.
		public Transform Find(string n) {
			Transform t = this;
			foreach (string part in n.Split('/')) {
				Transform next = null;
				foreach (Transform child in t.m_Children) {
					if (child.m_GameObject.m_Name == part) { next = child; break; }
				}
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public Vector3 TransformDirection(Vector3 direction) { return rotation.Rotate(direction); }

		public void Rotate(float xAngle, float yAngle, float zAngle) {
			m_LocalRotation = m_LocalRotation * Quaternion.Euler(new Vector3(xAngle, yAngle, zAngle));
		}

		public void SetAsLastSibling() {
			if ((object)m_Parent == null) return;
			m_Parent.m_Children.Remove(this);
			m_Parent.m_Children.Add(this);
		}

		/// <summary>
		/// Enumerates a copy of the children taken when the loop starts, so reparenting during a
		/// foreach does not change what is visited; Unity's enumerator reads the live child list by
		/// index.
		/// </summary>
		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }
	}

	// A UI transform. The anchored position is kept as the local x and y (anchors at the parent's pivot).
	public sealed class RectTransform : Transform {
		[SerializeField] internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
		[SerializeField] internal Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
		[SerializeField] internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
		[SerializeField] internal Vector2 m_SizeDelta = new Vector2(100f, 100f);

		public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; } }
		public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; } }
		public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; } }
		public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }

		public Vector2 anchoredPosition {
			get { return new Vector2(m_LocalPosition.x, m_LocalPosition.y); }
			set { m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
		}
	}

	public sealed class RectTransformUtility {
		// UI lives on a screen-space overlay canvas, so a UI object's world position is in screen pixels.
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) {
			// The rectangle is taken axis-aligned from position, pivot, sizeDelta and lossyScale,
			// with rotation and anchors ignored, whereas Unity tests the point against the rect's
			// actual plane.
			Vector3 p = rect.position;
			Vector3 s = rect.lossyScale;
			float w = rect.m_SizeDelta.x * s.x, h = rect.m_SizeDelta.y * s.y;
			float left = p.x - rect.m_Pivot.x * w, bottom = p.y - rect.m_Pivot.y * h;
			return screenPoint.x >= left && screenPoint.x <= left + w && screenPoint.y >= bottom && screenPoint.y <= bottom + h;
		}
	}
}
