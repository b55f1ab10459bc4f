// Stand-in for part of the Unity engine: renderers, sprites, textures and materials, plain holders of what is set
// (nothing is drawn), and the 2D box collider.
using System;

namespace UnityEngine {
	public sealed class Sprite : Object { }

	public enum FilterMode {
		Point = 0
	}

	public class Texture : Object {
		[SerializeField] internal int m_Width, m_Height;

		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }
		public FilterMode filterMode { get; set; }
	}

	public sealed class Texture2D : Texture {
		readonly Color[] m_Pixels;

		public Texture2D(int width, int height) {
			m_Width = width;
			m_Height = height;
			m_Pixels = new Color[width * height];
		}

		/// <summary>
		/// Out-of-range coordinates are always clamped to the edge here, while Unity clamps or
		/// repeats them according to the texture's wrap mode, which is Repeat by default.
		/// </summary>
		public Color GetPixel(int x, int y) { return m_Pixels[Clamp(y, m_Height) * m_Width + Clamp(x, m_Width)]; }

		public void SetPixel(int x, int y, Color color) {
			if (x >= 0 && x < m_Width && y >= 0 && y < m_Height) m_Pixels[y * m_Width + x] = color;
		}

		public void Apply() { }

		static int Clamp(int v, int size) { return v < 0 ? 0 : v >= size ? size - 1 : v; }
	}

	public class Material : Object {
		Texture m_MainTexture;

		public Color color { get; set; } = Color.white;

		public void SetTexture(string name, Texture value) {
			// Any name other than _MainTex is ignored here, while Unity's Material also keeps
			// textures set under other property names.
			if (name == "_MainTex") m_MainTexture = value;
		}
	}

	public class Renderer : Component {
		[SerializeField] bool m_Enabled = true;
		[SerializeField] int m_SortingLayerID;
		[SerializeField] int m_SortingOrder;
		[SerializeField] string m_SortingLayerName = "Default";
		Material m_Material;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public int sortingLayerID { get { return m_SortingLayerID; } set { m_SortingLayerID = value; } }
		public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
		public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }
		// The renderer's own material, made on first use.
		public Material material { get { return m_Material ?? (m_Material = new Material()); } }
	}

	public sealed class SpriteRenderer : Renderer {
		[SerializeField] Sprite m_Sprite;
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] bool m_FlipX;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
		public bool flipX { get { return m_FlipX; } set { m_FlipX = value; } }
	}

	public sealed class TrailRenderer : Renderer { }

	public sealed class BoxCollider2D : Behaviour { }

	public sealed class Canvas : Behaviour { }
}

namespace UnityEngine.Rendering {
	// The start-up splash: it finishes a short simulated time after Begin.
	public class SplashScreen {
		const float Duration = 1f;
		static double s_BeginTime = -1;

		public static bool isFinished { get { return s_BeginTime < 0 || Engine.now - s_BeginTime >= Duration; } }

		public static void Begin() { s_BeginTime = Engine.now; }

		public static void Draw() { }

		internal static void Reset() { s_BeginTime = -1; }
	}
}
