// Stand-in for the engine's rendering values: renderers, materials, textures, cameras, lights, the scene's
// render settings, quality levels, the screen and the cursor. Nothing is drawn; what is set is kept to be read.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Texture : Object {
		internal Texture() { }

		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture {
		internal Texture2D() { }
	}

	public class RenderTexture : Texture {
		internal RenderTexture() { }

		/// <summary>
		/// Both do nothing in this stub; in Unity, Release frees the texture's GPU memory.
		/// </summary>
		public void DiscardContents() { }
		public void Release() { }
	}

	public class Sprite : Object {
		internal Sprite() { }
	}

	public class Mesh : Object {
		internal Mesh() { }
	}

	public class MeshFilter : Component {
		Mesh filterMesh;

		public Mesh mesh {
			get { return filterMesh; }
			set { filterMesh = value; }
		}
	}

	/// <summary>Colours, floats and textures kept by property name.</summary>
	public class Material : Object {
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		/// <summary>
		/// Every material starts at 2000 here; in Unity a material reports its shader's queue
		/// unless a queue has been set on it.
		/// </summary>
		int queue = 2000;
		// The renderer that made this material as its own copy.
		internal Renderer owner;

		internal Material() { }

		public Material(Material source) {
			name = source.name;
			foreach (var p in source.colors) colors[p.Key] = p.Value;
			foreach (var p in source.floats) floats[p.Key] = p.Value;
			foreach (var p in source.textures) textures[p.Key] = p.Value;
			queue = source.queue;
		}

		public int renderQueue {
			get { return queue; }
			set { queue = value; }
		}

		public Color GetColor(string name) {
			return colors.TryGetValue(name, out Color c) ? c : default(Color);
		}

		public void SetColor(string name, Color value) {
			colors[name] = value;
		}

		public float GetFloat(string name) {
			return floats.TryGetValue(name, out float f) ? f : 0f;
		}

		public void SetFloat(string name, float value) {
			floats[name] = value;
		}

		public void SetTexture(string name, Texture value) {
			textures[name] = value;
		}
	}

	/// <summary>material and materials give this renderer's own copies, made on first read from what is assigned;
	/// sharedMaterial is what is assigned (the copy, once made).</summary>
	public class Renderer : Component {
		bool rendererEnabled = true;
		Material[] slots = new Material[0];

		public bool enabled {
			get { return rendererEnabled; }
			set { rendererEnabled = value; }
		}

		Material Own(int i) {
			Material m = slots[i];
			if (m == null || m.owner == this) return m;
			m = new Material(m) { owner = this };
			m.name += " (Instance)";
			slots[i] = m;
			return m;
		}

		public Material sharedMaterial {
			get { return slots.Length > 0 ? slots[0] : null; }
			set {
				if (slots.Length == 0) slots = new Material[1];
				slots[0] = value;
			}
		}

		public Material material {
			get { return slots.Length > 0 ? Own(0) : null; }
			set { sharedMaterial = value; }
		}

		public Material[] materials {
			get {
				for (int i = 0; i < slots.Length; i++) Own(i);
				return (Material[])slots.Clone();
			}
			set { slots = (Material[])value.Clone(); }
		}
	}

	public class MeshRenderer : Renderer { }

	public class ParticleSystemRenderer : Renderer { }

	public class Font : Object {
		Material fontMaterial;

		internal Font() { }

		public Material material {
			get { return fontMaterial; }
			set { fontMaterial = value; }
		}
	}

	public enum TextAnchor {
		MiddleCenter = 4
	}

	public class TextMesh : Component {
		public string text { get; set; } = "";
		public Font font { get; set; }
		public int fontSize { get; set; }
		public TextAnchor anchor { get; set; }
		public Color color { get; set; } = Color.white;

		// The engine adds the MeshRenderer a TextMesh requires along with it.
		internal override void EngineEnabledChanged(bool enabled) {
			if (enabled && GetComponent<MeshRenderer>() == null) gameObject.AddComponent<MeshRenderer>();
		}
	}

	public class Camera : Behaviour {
		float fov = 60f;

		public float fieldOfView {
			get { return fov; }
			set { fov = value; }
		}

		/// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
		public static Camera main {
			get { return World.FindAll<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
		}
	}

	public class Light : Behaviour {
		Color lightColor = Color.white;
		float lightIntensity = 1f;
		int mask = -1;

		public Color color {
			get { return lightColor; }
			set { lightColor = value; }
		}

		public float intensity {
			get { return lightIntensity; }
			set { lightIntensity = value; }
		}

		public int cullingMask {
			get { return mask; }
			set { mask = value; }
		}
	}

	public enum FogMode {
		ExponentialSquared = 3
	}

	public static class RenderSettings {
		static RenderSettings() {
			Reset();
			EngineHooks.WorldReset += Reset;
		}

		static void Reset() {
			fog = false;
			fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
			fogDensity = 0.01f;
			fogStartDistance = 0f;
			fogEndDistance = 300f;
			fogMode = FogMode.ExponentialSquared;
			skybox = null;
		}

		public static bool fog { get; set; }
		public static Color fogColor { get; set; }
		public static float fogDensity { get; set; }
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; }
		public static FogMode fogMode { get; set; }
		public static Material skybox { get; set; }
	}

	public static class QualitySettings {
		static readonly string[] levels = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
		static int level;

		static QualitySettings() {
			Reset();
			EngineHooks.WorldReset += Reset;
		}

		/// <summary>
		/// Each reset sets the level to the last name in the list; Unity starts at the default
		/// level set for the platform in the project's quality settings.
		/// </summary>
		static void Reset() {
			level = levels.Length - 1;
			vSyncCount = 1;
		}

		public static string[] names { get { return (string[])levels.Clone(); } }

		public static int vSyncCount { get; set; }

		public static int GetQualityLevel() {
			return level;
		}

		public static void SetQualityLevel(int index, bool applyExpensiveChanges) {
			level = System.Math.Max(0, System.Math.Min(index, levels.Length - 1));
		}
	}

	public struct Resolution {
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }

		public override string ToString() {
			return width + " x " + height + " @ " + refreshRate + "Hz";
		}
	}

	/// <summary>A monitor of a few common modes; the window is the current resolution.</summary>
	public static class Screen {
		/// <summary>
		/// A fixed list; Unity reports the modes the actual monitor supports.
		/// </summary>
		static readonly Resolution[] modes = {
			new Resolution { width = 1280, height = 720, refreshRate = 60 },
			new Resolution { width = 1366, height = 768, refreshRate = 60 },
			new Resolution { width = 1600, height = 900, refreshRate = 60 },
			new Resolution { width = 1920, height = 1080, refreshRate = 60 },
			new Resolution { width = 2560, height = 1440, refreshRate = 60 }
		};
		static Resolution current;

		static Screen() {
			Reset();
			EngineHooks.WorldReset += Reset;
		}

		static void Reset() {
			current = modes[3];
			fullScreen = true;
		}

		public static Resolution[] resolutions { get { return (Resolution[])modes.Clone(); } }
		public static Resolution currentResolution { get { return current; } }
		public static int width { get { return current.width; } }
		public static int height { get { return current.height; } }
		public static bool fullScreen { get; set; }

		/// <summary>
		/// The change takes effect at once here; Unity applies a resolution switch when the current
		/// frame ends, so Screen.width and height keep the old values until then.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) {
			current = new Resolution { width = width, height = height, refreshRate = preferredRefreshRate };
			fullScreen = fullscreen;
		}
	}

	public enum CursorLockMode {
		None = 0,
		Locked = 1
	}

	public static class Cursor {
		static Cursor() {
			Reset();
			EngineHooks.WorldReset += Reset;
		}

		static void Reset() {
			lockState = CursorLockMode.None;
			visible = true;
		}

		public static CursorLockMode lockState { get; set; }
		public static bool visible { get; set; }
	}

	/// <summary>Draws nothing.</summary>
	public static class Gizmos {
		public static Color color { get; set; } = Color.white;

		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawSphere(Vector3 center, float radius) { }
	}

	/// <summary>Draws nothing.</summary>
	public static class GUI {
		public static void DrawTexture(Rect position, Texture image) { }
	}
}

// The game's scripts name this namespace in using lines only; a namespace exists for them once it holds a type.
namespace UnityEngine.Rendering {
	internal static class NamespaceMarker { }
}
