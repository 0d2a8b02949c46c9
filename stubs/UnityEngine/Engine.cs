// Stand-in for the engine's services the game calls: Time, Debug, Application, PlayerPrefs, Input,
// Resources, the inspector attributes and the UnityAction delegates. Values come from the host (Host).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine {
	public static class Time {
		internal const float FrameTime = 0.02f;
		static float scale = 1f;
		static float fixedStep = FrameTime;

		/// <summary>
		/// Each frame lasts a fixed 0.02 seconds times timeScale in this stub, unlike Unity, where
		/// deltaTime follows the real length of the last frame.
		/// </summary>
		public static float deltaTime { get { return FrameTime * scale; } }
		public static float unscaledDeltaTime { get { return FrameTime; } }
		public static float fixedDeltaTime { get { return fixedStep; } set { fixedStep = value; } }
		public static float timeScale { get { return scale; } set { scale = value; } }
		public static float time { get; private set; }
		/// <summary>
		/// In this stub this only advances by 0.02 per frame, whatever time really passes, unlike
		/// Unity, where it follows the real clock.
		/// </summary>
		public static float realtimeSinceStartup { get; private set; }
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
		public static int frameCount { get; private set; }
		static float levelLoadTime;

		internal static void BeginFrame() {
			frameCount++;
			time += deltaTime;
			realtimeSinceStartup += FrameTime;
		}

		internal static void LevelLoaded() {
			levelLoadTime = time;
		}

		internal static void Reset() {
			scale = 1f;
			fixedStep = FrameTime;
			time = 0f;
			realtimeSinceStartup = 0f;
			frameCount = 0;
			levelLoadTime = 0f;
		}
	}

	public static class Debug {
		public static void Log(object message) {
			Host.Write("", message);
		}

		public static void LogWarning(object message) {
			Host.Write("Warning: ", message);
		}

		public static void LogError(object message) {
			Host.Write("Error: ", message);
		}

		/// <summary>
		/// Nothing is drawn in this stub, unlike Unity, which draws the line in the Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public static class Application {
		public static string persistentDataPath { get { return Host.DataPath; } }
		public static int targetFrameRate { get; set; } = -1;

		public static bool CanStreamedLevelBeLoaded(string levelName) {
			return SceneManagement.SceneManager.buildScenes.Contains(levelName);
		}
	}

	/// <summary>Kept in a file under the data folder, written on every change, so values survive a restart.</summary>
	public static class PlayerPrefs {
		static Dictionary<string, object> values;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Host.DataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, object> Values {
			get {
				if (values != null && loadedFrom == FilePath) return values;
				values = new Dictionary<string, object>();
				loadedFrom = FilePath;
				if (!File.Exists(FilePath)) return values;
				foreach (string line in File.ReadAllLines(FilePath)) {
					string[] parts = line.Split('\t');
					if (parts.Length != 3) continue;
					string key = Uri.UnescapeDataString(parts[1]), value = Uri.UnescapeDataString(parts[2]);
					if (parts[0] == "i") values[key] = int.Parse(value);
					else if (parts[0] == "f") values[key] = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
					else values[key] = value;
				}
				return values;
			}
		}

		static void Save() {
			Directory.CreateDirectory(Host.DataPath);
			File.WriteAllLines(FilePath, values.Select(p => (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t"
				+ Uri.EscapeDataString(p.Key) + "\t"
				+ Uri.EscapeDataString(Convert.ToString(p.Value, System.Globalization.CultureInfo.InvariantCulture))));
		}

		static void Set(string key, object value) {
			Values[key] = value;
			Save();
		}

		static T Get<T>(string key, T defaultValue) {
			return Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
		}

		internal static void Forget() {
			values = null;
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void DeleteKey(string key) {
			if (Values.Remove(key)) Save();
		}

		public static void DeleteAll() {
			Values.Clear();
			Save();
		}
	}

	public enum KeyCode {
		None, Backspace, Tab, Return, Escape, Space, Delete,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow, DownArrow, RightArrow, LeftArrow,
		F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0, Mouse1, Mouse2
	}

	/// <summary>Key, mouse and axis state that the host sets; the "down" and "up" edges are taken per frame.</summary>
	public static class Input {
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static HashSet<KeyCode> current = new HashSet<KeyCode>();
		static HashSet<KeyCode> previous = new HashSet<KeyCode>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		internal static void BeginFrame() {
			previous = current;
			current = new HashSet<KeyCode>(held);
		}

		internal static void Reset() {
			held.Clear();
			axes.Clear();
			current = new HashSet<KeyCode>();
			previous = new HashSet<KeyCode>();
		}

		public static bool anyKey { get { return current.Count > 0; } }
		public static bool GetKey(KeyCode key) { return current.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return current.Contains(key) && !previous.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !current.Contains(key) && previous.Contains(key); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }

		/// <summary>
		/// An axis the host never set gives 0 in this stub, unlike Unity, which throws an
		/// ArgumentException for an axis that is not set up.
		/// </summary>
		public static float GetAxis(string axisName) {
			return axes.TryGetValue(axisName, out float v) ? v : 0f;
		}
	}

	public static class Resources {
		internal static readonly Dictionary<string, Object[]> registered = new Dictionary<string, Object[]>();

		public static Object Load(string path) {
			return registered.TryGetValue(path, out Object[] found) ? found.FirstOrDefault() : null;
		}

		public static T[] LoadAll<T>(string path) where T : Object {
			return registered.TryGetValue(path, out Object[] found) ? found.OfType<T>().ToArray() : new T[0];
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }

	/// <summary>
	/// This and the attributes below drop their arguments in this stub, unlike Unity, where they
	/// are kept as fields on the attribute.
	/// </summary>
	public sealed class HeaderAttribute : Attribute {
		public HeaderAttribute(string header) { }
	}

	public sealed class SpaceAttribute : Attribute {
		public SpaceAttribute() { }
		public SpaceAttribute(float height) { }
	}

	public sealed class TooltipAttribute : Attribute {
		public TooltipAttribute(string tooltip) { }
	}

	public sealed class RangeAttribute : Attribute {
		public RangeAttribute(float min, float max) { }
	}

	public sealed class ColorUsageAttribute : Attribute {
		public ColorUsageAttribute(bool showAlpha, bool hdr, float minBrightness, float maxBrightness, float minExposureValue, float maxExposureValue) { }
	}

	public sealed class ContextMenu : Attribute {
		public ContextMenu(string itemName) { }
	}

	public sealed class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) { }
	}
}
