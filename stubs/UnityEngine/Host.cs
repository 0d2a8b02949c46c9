// The host's controls over the engine stand-in (the engine's own editor and player have no such class):
// reset the world, set the data folder and the build's scenes, register what each scene holds, mark
// prefabs, run frames, set keys and axes, and read what the game logged.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public static partial class Host {
		internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		static readonly List<string> log = new List<string>();
		static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game-stand-in");

		/// <summary>Echo each log line to the console.</summary>
		public static bool Echo = true;

		public static string DataPath {
			get { return dataPath; }
			set {
				dataPath = value;
				Directory.CreateDirectory(value);
				PlayerPrefs.Forget();
			}
		}

		/// <summary>Everything logged since the last reset, with "Warning: " or "Error: " before those.</summary>
		public static IReadOnlyList<string> Log { get { return log; } }

		public static IEnumerable<string> Errors { get { return log.Where(l => l.StartsWith("Error: ")); } }

		/// <summary>Each custom analytics event sent: its name and values.</summary>
		public static List<KeyValuePair<string, IDictionary<string, object>>> AnalyticsEvents { get { return Analytics.Analytics.sent; } }

		internal static void Write(string prefix, object message) {
			string line = prefix + message;
			log.Add(line);
			if (Echo) Console.WriteLine(line);
		}

		internal static void ReportException(Exception e) {
			Write("Error: ", e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		/// <summary>A fresh world: no objects, scenes, prefs in memory, input, time or log.</summary>
		public static void Reset(string newDataPath = null) {
			World.Clear(true);
			World.Building = false;
			SceneManager.Reset();
			sceneBuilders.Clear();
			Resources.registered.Clear();
			Input.Reset();
			Time.Reset();
			Random.ResetState();
			Analytics.Analytics.sent.Clear();
			log.Clear();
			if (newDataPath != null) DataPath = newDataPath;
			PlayerPrefs.Forget();
			EngineHooks.RaiseWorldReset();
		}

		/// <summary>The build's scene list, in build index order.</summary>
		public static void SetScenes(params string[] names) {
			SceneManager.buildScenes.Clear();
			SceneManager.buildScenes.AddRange(names);
		}

		/// <summary>What a scene holds: build is run on each load of that scene to make its objects.</summary>
		public static void Scene(string name, Action build) {
			sceneBuilders[name] = build;
		}

		/// <summary>Makes a GameObject an asset: in no scene, seen by no find, given no messages.</summary>
		public static GameObject Prefab(GameObject go) {
			World.MakeAsset(go);
			return go;
		}

		public static void Resource(string path, params Object[] assets) {
			Resources.registered[path] = assets;
		}

		/// <summary>Loads a scene of the list at once, as the engine does with the first scene.</summary>
		public static void Start(int buildIndex = 0) {
			SceneManager.Load(buildIndex);
		}

		public static void Frames(int count = 1) {
			for (int i = 0; i < count; i++) World.Frame();
		}

		public static void Seconds(float seconds) {
			Frames((int)Math.Ceiling(seconds / Time.FrameTime - 1e-4f));
		}

		/// <summary>Runs frames until the condition holds; false when it still does not after maxSeconds.</summary>
		public static bool Until(Func<bool> condition, float maxSeconds = 60f) {
			int frames = (int)Math.Ceiling(maxSeconds / Time.FrameTime);
			for (int i = 0; i < frames; i++) {
				if (condition()) return true;
				World.Frame();
			}
			return condition();
		}

		public static void Key(KeyCode key, bool down) {
			if (down) Input.held.Add(key);
			else Input.held.Remove(key);
		}

		/// <summary>Down for one frame, then up for one frame.</summary>
		public static void Tap(KeyCode key) {
			Key(key, true);
			Frames(1);
			Key(key, false);
			Frames(1);
		}

		public static void Axis(string name, float value) {
			Input.axes[name] = value;
		}

		internal static void Send(GameObject target, string message, object arg) {
			foreach (var m in target.components.OfType<MonoBehaviour>().ToList()) {
				if (!m.destroyed && target.activeInHierarchy) Messages.Send(m, message, arg);
			}
		}
	}
}
