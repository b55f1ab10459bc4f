// Stand-in for part of the Unity engine: Time (a simulated clock), Input (the pointer set by EngineHost.SetMouse and
// the touches set by EngineHost.SetTouches), Screen (a fixed 1280x720 screen) and Camera (an orthographic camera).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Time {
		public static float deltaTime { get { return Engine.DeltaTime; } }
	}

	public class Input {
		static Vector3 s_Position, s_NextPosition;
		static bool s_Held, s_NextHeld, s_Down, s_Up;
		static Touch[] s_Touches = new Touch[0];
		static Vector2[] s_NextTouches = new Vector2[0];

		public static Vector3 mousePosition { get { return s_Position; } }
		public static int touchCount { get { return s_Touches.Length; } }

		public static Touch GetTouch(int index) {
			if (index < 0 || index >= s_Touches.Length)
				throw new ArgumentException("Index out of bounds.");
			return s_Touches[index];
		}

		public static bool GetMouseButtonDown(int button) { return button == 0 && s_Down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_Up; }

		internal static void Set(Vector3 position, bool held) {
			s_NextPosition = position;
			s_NextHeld = held;
		}

		// The fingers on the screen; as on a phone, the first one also stands for the mouse (button 0, at its position).
		internal static void SetTouches(Vector2[] positions) {
			s_NextTouches = positions;
			Set(positions.Length > 0 ? positions[0] : s_NextPosition, positions.Length > 0);
		}

		// At the start of each frame the pointer and the fingers set by the host become the frame's input: a finger
		// (fingerId its index) is Moved when it was down in the last frame at another position.
		internal static void NextFrame() {
			s_Position = s_NextPosition;
			s_Down = s_NextHeld && !s_Held;
			s_Up = !s_NextHeld && s_Held;
			s_Held = s_NextHeld;
			var touches = new Touch[s_NextTouches.Length];
			for (int i = 0; i < touches.Length; i++) {
				bool moved = i < s_Touches.Length && !s_Touches[i].position.Equals(s_NextTouches[i]);
				touches[i] = new Touch(s_NextTouches[i], moved ? TouchPhase.Moved : default(TouchPhase), i);
			}
			s_Touches = touches;
		}

		internal static void Reset() {
			s_Position = s_NextPosition = Vector3.zero;
			s_Held = s_NextHeld = s_Down = s_Up = false;
			s_Touches = new Touch[0];
			s_NextTouches = new Vector2[0];
		}
	}

	public struct Touch {
		internal Touch(Vector2 position, TouchPhase phase, int fingerId) {
			this.position = position;
			this.phase = phase;
			this.fingerId = fingerId;
		}

		public TouchPhase phase { get; }
		public Vector2 position { get; }
		public int fingerId { get; }
	}

	public enum TouchPhase {
		Moved = 1
	}

	public sealed class Screen {
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	// An orthographic camera looking along its forward axis; the screen's centre is the camera's position.
	public sealed class Camera : Behaviour {
		[SerializeField] float m_OrthographicSize = 5f;

		public float orthographicSize {
			get { return m_OrthographicSize; }
			set { m_OrthographicSize = value; }
		}

		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		// The first enabled camera on an active object of the loaded scenes.
		public static Camera main {
			get {
				foreach (Camera c in Found(typeof(Camera))) {
					if (c.m_Enabled) return c;
				}
				return null;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) {
			float halfH = m_OrthographicSize, halfW = halfH * pixelWidth / pixelHeight;
			var local = new Vector3((position.x / pixelWidth * 2f - 1f) * halfW, (position.y / pixelHeight * 2f - 1f) * halfH, position.z);
			return transform.position + transform.rotation.Rotate(local);
		}

		public Vector3 WorldToScreenPoint(Vector3 position) {
			float halfH = m_OrthographicSize, halfW = halfH * pixelWidth / pixelHeight;
			Vector3 local = transform.rotation.Inverse().Rotate(position - transform.position);
			return new Vector3((local.x / halfW + 1f) * 0.5f * pixelWidth, (local.y / halfH + 1f) * 0.5f * pixelHeight, local.z);
		}
	}
}
