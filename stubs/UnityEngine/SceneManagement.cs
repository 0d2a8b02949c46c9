// Stand-in for the engine's scene loading: the build's scene list is set by the host, and each scene's
// objects are made by what the host registered for that scene (nothing registered: an empty scene).
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine {
	public class AsyncOperation : YieldInstruction {
		internal int framesLoading;
		internal System.Action load;

		public bool allowSceneActivation { get; set; } = true;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}
}

namespace UnityEngine.SceneManagement {
	public enum LoadSceneMode { Single, Additive }

	public struct Scene {
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
	}

	public static class SceneManager {
		internal static readonly List<string> buildScenes = new List<string>();
		static readonly List<AsyncOperation> loading = new List<AsyncOperation>();
		static Scene active = new Scene { name = "", buildIndex = -1 };

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static int sceneCountInBuildSettings { get { return buildScenes.Count; } }

		public static Scene GetActiveScene() {
			return active;
		}

		public static void LoadScene(string sceneName) {
			LoadScene(buildScenes.IndexOf(sceneName), sceneName);
		}

		public static void LoadScene(int sceneBuildIndex) {
			LoadScene(sceneBuildIndex, null);
		}

		static void LoadScene(int index, string sceneName) {
			if (index < 0 || index >= buildScenes.Count) {
				Debug.LogError("Scene '" + (sceneName ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			World.pendingLoad = () => Load(index);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName) {
			return LoadSceneAsync(buildScenes.IndexOf(sceneName));
		}

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) {
			var op = new AsyncOperation();
			if (sceneBuildIndex < 0 || sceneBuildIndex >= buildScenes.Count) {
				Debug.LogError("Scene couldn't be loaded because it has not been added to the build settings");
				op.isDone = true;
				return op;
			}
			op.load = () => Load(sceneBuildIndex);
			loading.Add(op);
			return op;
		}

		/// <summary>Each frame an async load gets nearer; it holds at 0.9 until its activation is allowed.</summary>
		internal static void AdvanceLoads() {
			foreach (var op in loading.ToArray()) {
				op.framesLoading++;
				op.progress = System.Math.Min(0.9f, op.framesLoading * 0.3f);
				if (op.progress < 0.9f || !op.allowSceneActivation) continue;
				loading.Remove(op);
				op.load();
				op.progress = 1f;
				op.isDone = true;
			}
		}

		/// <summary>Destroys all but the objects kept through loads, builds the new scene, wakes it, raises sceneLoaded.</summary>
		internal static void Load(int index) {
			World.Clear(false);
			active = new Scene { name = buildScenes[index], buildIndex = index };
			Host.Write("", "[scene] " + active.name);
			Time.LevelLoaded();
			World.Building = true;
			try {
				if (Host.sceneBuilders.TryGetValue(active.name, out System.Action build)) build();
			} finally {
				World.Building = false;
			}
			World.WakeAll();
			try {
				sceneLoaded?.Invoke(active, LoadSceneMode.Single);
			} catch (System.Exception e) {
				Host.ReportException(e);
			}
		}

		internal static void Reset() {
			buildScenes.Clear();
			loading.Clear();
			sceneLoaded = null;
			active = new Scene { name = "", buildIndex = -1 };
		}
	}
}
