// The typed commands: click NAME, slide NAME VALUE, tap X Y, drag X1 Y1 X2 Y2, pinch FACTOR, wait [SECONDS],
// show [NAME], quit.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace GameStart {
	public static class Commands {
		// Long enough for a step, an attack or a scene load to finish.
		public const float StepSeconds = 2f;
		// The frames a drag or a pinch moves its fingers over.
		const int MoveFrames = 10;

		// Runs one command line; false when the program should end.
		public static bool Run(string line) {
			string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				return true;
			string arg = words.Length > 1 ? words[1].Trim() : null;
			switch (words[0]) {
			case "click":
				Click(arg);
				break;
			case "slide":
				Slide(arg);
				break;
			case "tap":
				Tap(arg);
				break;
			case "drag":
				Drag(arg);
				break;
			case "pinch":
				Pinch(arg);
				break;
			case "wait":
				float seconds = StepSeconds;
				if (arg == null || float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
					EngineHost.RunFor(seconds);
				else
					Console.Out.WriteLine("Cannot wait " + arg);
				return true;
			case "show":
				Console.Out.Write(Show(arg));
				return true;
			case "quit":
				Quit();
				return false;
			default:
				Console.Out.WriteLine("Unknown command: " + line.Trim());
				return true;
			}
			EngineHost.RunFor(StepSeconds);
			return true;
		}

		// The app leaves: the game saves on pause, then it quits.
		public static void Quit() {
			EngineHost.Quit();
		}

		// The button on the object named NAME, else the one whose label reads NAME (the buttons the game makes at run time).
		static void Click(string name) {
			Button found = null;
			foreach (Button button in UnityEngine.Object.FindObjectsOfType(typeof(Button))) {
				if (!button.enabled || !button.interactable)
					continue;
				if (button.gameObject.name == name) {
					found = button;
					break;
				}
				Text label = button.GetComponentInChildren<Text>();
				if (found == null && label != null && label.text == name)
					found = button;
			}
			if (found == null) {
				Console.Out.WriteLine("No active button named " + name);
				return;
			}
			// As the engine does for its messages, a handler's exception is logged and the program goes on.
			try {
				found.onClick.Invoke();
			} catch (Exception e) {
				Debug.LogError(e);
			}
		}

		// Drags the active slider named NAME to VALUE (0 to 1).
		static void Slide(string arg) {
			int space = (arg ?? "").LastIndexOf(' ');
			float value = 0;
			Slider found = null;
			if (space > 0 && float.TryParse(arg.Substring(space + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
				foreach (Slider slider in UnityEngine.Object.FindObjectsOfType(typeof(Slider)))
					if (slider.enabled && slider.interactable && slider.gameObject.name == arg.Substring(0, space))
						found = slider;
			if (found == null)
				Console.Out.WriteLine("Cannot slide " + arg);
			else
				found.value = value;
		}

		// The screen points of the COUNT map cells that ARG gives as X Y pairs; null when it does not give them.
		static Vector3[] CellPoints(string arg, int count) {
			string[] xy = (arg ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
			var points = new Vector3[count];
			for (int i = 0; i < count; i++) {
				int x = 0, y = 0;
				if (xy.Length != 2 * count || !int.TryParse(xy[2 * i], out x) || !int.TryParse(xy[2 * i + 1], out y) || Camera.main == null)
					return null;
				points[i] = Camera.main.WorldToScreenPoint(World.TileToWorldPos(x, y));
			}
			return points;
		}

		static void Tap(string arg) {
			Vector3[] cell = CellPoints(arg, 1);
			if (cell == null) {
				Console.Out.WriteLine("Cannot tap " + arg);
				return;
			}
			Vector3 screen = cell[0];
			EngineHost.SetMouse(screen, true);
			EngineHost.Frame();
			EngineHost.SetMouse(screen, false);
			EngineHost.Frame();
		}

		// One finger down on cell (X1, Y1), held past TouchCamera.HoldingTime, moved to where cell (X2, Y2) was on the
		// screen when the drag began, then lifted.
		static void Drag(string arg) {
			Vector3[] cells = CellPoints(arg, 2);
			if (cells == null) {
				Console.Out.WriteLine("Cannot drag " + arg);
				return;
			}
			Fingers(new Vector2[] { cells[0] }, new Vector2[] { cells[1] }, TouchCamera.HoldingTime);
		}

		// Two fingers about the screen's centre, 100 pixels apart, spread or brought together by FACTOR, then lifted.
		static void Pinch(string arg) {
			float factor;
			if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out factor) || factor <= 0) {
				Console.Out.WriteLine("Cannot pinch " + arg);
				return;
			}
			var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
			var half = new Vector2(50, 0);
			Fingers(new[] { centre - half, centre + half }, new[] { centre - half * factor, centre + half * factor }, 0);
		}

		// The fingers down at FROM, held for HOLD seconds, moved in even steps over MoveFrames frames to TO, then lifted.
		static void Fingers(Vector2[] from, Vector2[] to, float hold) {
			EngineHost.SetTouches(from);
			EngineHost.Frame();
			EngineHost.RunFor(hold);
			for (int f = 1; f <= MoveFrames; f++) {
				EngineHost.SetTouches(from.Select((p, i) => p + (to[i] - p) * ((float)f / MoveFrames)).ToArray());
				EngineHost.Frame();
			}
			EngineHost.SetTouches();
			EngineHost.Frame();
		}

		// The active hierarchy (or the part under NAME) as a plain renderer would draw it.
		public static string Show(string name) {
			var sb = new StringBuilder();
			foreach (Transform t in UnityEngine.Object.FindObjectsOfType(typeof(Transform))) {
				if (name == null ? t.parent == null : t.gameObject.name == name)
					Show(t, 0, sb);
			}
			return sb.ToString();
		}

		static void Show(Transform t, int depth, StringBuilder sb) {
			if (!t.gameObject.activeInHierarchy)
				return;
			Vector3 p = t.position;
			sb.Append(' ', depth * 2).Append(t.gameObject.name)
				.Append(string.Format(CultureInfo.InvariantCulture, " ({0:0.##}, {1:0.##})", p.x, p.y));
			SpriteRenderer sr = t.GetComponent<SpriteRenderer>();
			if (sr != null && sr.enabled && sr.sprite != null)
				sb.Append(" sprite:").Append(sr.sprite.name);
			Camera camera = t.GetComponent<Camera>();
			if (camera != null)
				sb.Append(string.Format(CultureInfo.InvariantCulture, " size:{0:0.##}", camera.orthographicSize));
			Image image = t.GetComponent<Image>();
			if (image != null && image.enabled && image.sprite != null)
				sb.Append(" sprite:").Append(image.sprite.name);
			Text text = t.GetComponent<Text>();
			if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
				sb.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
			sb.AppendLine();
			foreach (Transform child in t)
				Show(child, depth + 1, sb);
		}
	}
}
