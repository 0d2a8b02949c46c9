// Stand-in for the engine's player loop: the one static world of live objects, message calls by name,
// coroutines, the frame order, destroys and copies of object trees. The host drives it through Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	/// <summary>Hooks for the stand-in's other parts (input actions, tweens) that run with the frames.</summary>
	internal static class EngineHooks {
		public static event Action BeforeUpdate;
		public static event Action AfterUpdate;
		public static event Action WorldReset;

		internal static void RaiseBeforeUpdate() { BeforeUpdate?.Invoke(); }
		internal static void RaiseAfterUpdate() { AfterUpdate?.Invoke(); }
		internal static void RaiseWorldReset() { WorldReset?.Invoke(); }
	}

	internal static class World {
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Object> toDestroy = new List<Object>();
		internal static bool Building;
		internal static Action pendingLoad;

		internal static void Register(GameObject go) {
			objects.Add(go);
		}

		internal static void MakeAsset(GameObject go) {
			foreach (var g in Tree(go)) {
				g.isAsset = true;
				objects.Remove(g);
			}
		}

		internal static IEnumerable<GameObject> LiveObjects() {
			return objects.Where(g => !g.destroyed && !g.pendingDestroy).ToList();
		}

		internal static IEnumerable<T> FindAll<T>() where T : Object {
			foreach (var g in LiveObjects()) {
				if (!g.activeInHierarchy) continue;
				if (g is T t) yield return t;
				foreach (var c in g.components.ToList()) if (c is T tc && !c.destroyed) yield return tc;
			}
		}

		internal static IEnumerable<GameObject> Tree(GameObject root) {
			yield return root;
			foreach (var child in root.transform.children.ToList())
				foreach (var g in Tree(child.gameObject)) yield return g;
		}

		internal static List<KeyValuePair<GameObject, bool>> ActiveStates(GameObject root) {
			return Tree(root).Select(g => new KeyValuePair<GameObject, bool>(g, g.activeInHierarchy)).ToList();
		}

		/// <summary>Wakes, enables or disables the objects whose activeInHierarchy changed.</summary>
		internal static void ApplyActiveChanges(List<KeyValuePair<GameObject, bool>> before) {
			if (Building) return;
			foreach (var pair in before) {
				GameObject g = pair.Key;
				bool now = g.activeInHierarchy;
				if (now == pair.Value) continue;
				foreach (var c in g.components.ToList()) {
					if (now) Wake(c);
					else if (c.awoken) Disable(c);
				}
			}
		}

		/// <summary>Awake once, then OnEnable when enabled: what the engine does when a component becomes active.</summary>
		internal static void Wake(Component c) {
			if (!c.owner.activeInHierarchy || c.destroyed) return;
			if (!c.awoken) {
				c.awoken = true;
				if (c is MonoBehaviour mb) Messages.Send(mb, "Awake");
			}
			if (c is Behaviour b && !b.enabled) return;
			c.EngineEnabledChanged(true);
			if (c is MonoBehaviour m && !c.destroyed) Messages.Send(m, "OnEnable");
		}

		static void Disable(Component c) {
			if (c is MonoBehaviour m) {
				foreach (var co in m.coroutines.ToList()) co.Stop();
			}
			if (c is Behaviour b && !b.enabled) return;
			c.EngineEnabledChanged(false);
			if (c is MonoBehaviour mb) Messages.Send(mb, "OnDisable");
		}

		internal static void SetEnabled(Behaviour b, bool enabled) {
			b.EngineEnabledChanged(enabled);
			if (b is MonoBehaviour m) Messages.Send(m, enabled ? "OnEnable" : "OnDisable");
		}

		internal static void MarkForDestroy(Object obj) {
			// Destroying an asset, or a component on one, is ignored silently here; Unity also
			// refuses it but logs an error.
			if (obj is GameObject g && g.isAsset || obj is Component c && c.owner.isAsset) return;
			if (obj is GameObject go) go.pendingDestroy = true;
			if (!toDestroy.Contains(obj)) toDestroy.Add(obj);
		}

		internal static void ProcessDestroys() {
			while (toDestroy.Count > 0) {
				var list = toDestroy.ToList();
				toDestroy.Clear();
				foreach (var o in list) DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object o) {
			if (o.destroyed) return;
			if (o is GameObject g) {
				var tree = Tree(g).ToList();
				foreach (var x in tree) {
					if (x.activeInHierarchy) foreach (var c in x.components.ToList()) if (c.awoken) Disable(c);
				}
				foreach (var x in tree) {
					foreach (var c in x.components.ToList()) {
						if (c is MonoBehaviour m && c.awoken) Messages.Send(m, "OnDestroy");
						StopAll(c);
						c.destroyed = true;
					}
				}
				if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
				foreach (var x in tree) {
					x.destroyed = true;
					objects.Remove(x);
				}
			} else if (o is Component c) {
				// A Transform is never destroyed; Unity also refuses this but logs an error.
				if (c is Transform) return;
				if (c.awoken && c.owner.activeInHierarchy) Disable(c);
				if (c is MonoBehaviour m && c.awoken) Messages.Send(m, "OnDestroy");
				StopAll(c);
				c.destroyed = true;
				c.owner.components.Remove(c);
			}
		}

		static void StopAll(Component c) {
			if (c is MonoBehaviour m) {
				foreach (var co in m.coroutines.ToList()) co.Stop();
				m.invokes.Clear();
			}
		}

		internal static List<MonoBehaviour> ActiveBehaviours() {
			var list = new List<MonoBehaviour>();
			foreach (var g in objects.ToList()) {
				if (!g.activeInHierarchy || g.pendingDestroy) continue;
				foreach (var c in g.components) if (c is MonoBehaviour m && m.enabled && m.awoken && !m.destroyed) list.Add(m);
			}
			return list;
		}

		static bool StillRuns(MonoBehaviour m) {
			return !m.destroyed && m.enabled && m.gameObject.activeInHierarchy;
		}

		static void RunStarts() {
			foreach (var m in ActiveBehaviours()) {
				if (m.started || !StillRuns(m)) continue;
				m.started = true;
				Messages.Send(m, "Start");
			}
		}

		static void SendAll(string message) {
			foreach (var m in ActiveBehaviours()) {
				if (m.started && StillRuns(m)) Messages.Send(m, message);
			}
		}

		static float fixedAccumulator;

		/// <summary>One frame, in the engine's order.</summary>
		internal static void Frame() {
			Time.BeginFrame();
			Input.BeginFrame();
			EngineHooks.RaiseBeforeUpdate();
			RunStarts();
			fixedAccumulator += Time.deltaTime;
			while (Time.timeScale > 0f && fixedAccumulator >= Time.fixedDeltaTime * Time.timeScale - 1e-6f) {
				fixedAccumulator -= Time.fixedDeltaTime * Time.timeScale;
				SendAll("FixedUpdate");
				foreach (var g in objects.ToList()) {
					if (!g.activeInHierarchy) continue;
					foreach (var c in g.components.ToList()) if (!c.destroyed) c.EngineFixedStep();
				}
				Coroutines.Resume(Coroutines.Phase.FixedUpdate);
			}
			RunStarts();
			SendAll("Update");
			RunInvokes();
			Coroutines.Resume(Coroutines.Phase.Update);
			EngineHooks.RaiseAfterUpdate();
			SendAll("LateUpdate");
			Coroutines.Resume(Coroutines.Phase.EndOfFrame);
			// Destroys run after the end-of-frame coroutines in this stub, so such a coroutine
			// resumes before objects destroyed earlier in the frame get OnDestroy; Unity finishes
			// destroys before rendering, ahead of its WaitForEndOfFrame resumes.
			ProcessDestroys();
			SceneManagement.SceneManager.AdvanceLoads();
			if (pendingLoad != null) {
				var load = pendingLoad;
				pendingLoad = null;
				load();
			}
		}

		static void RunInvokes() {
			foreach (var g in objects.ToList()) {
				if (g.destroyed) continue;
				foreach (var m in g.components.OfType<MonoBehaviour>().ToList()) {
					foreach (var inv in m.invokes.ToList()) {
						if (inv.Value > Time.time || m.destroyed) continue;
						m.invokes.Remove(inv);
						Messages.Send(m, inv.Key);
					}
				}
			}
		}

		/// <summary>Destroys every live object but those kept through loads (everything when all is true).</summary>
		internal static void Clear(bool all) {
			foreach (var g in objects.ToList()) {
				if (g.transform.parent != null || g.destroyed) continue;
				if (all || !g.dontDestroyOnLoad) DestroyNow(g);
			}
			if (all) {
				objects.Clear();
				toDestroy.Clear();
				pendingLoad = null;
				fixedAccumulator = 0f;
				Coroutines.Clear();
			}
		}

		/// <summary>Wakes the objects a scene's builder made, in the order they were made.</summary>
		internal static void WakeAll() {
			foreach (var g in objects.ToList()) {
				if (!g.activeInHierarchy) continue;
				foreach (var c in g.components.ToList()) if (!c.awoken) Wake(c);
			}
		}
	}

	/// <summary>Calls a component's message methods by name, private ones and inherited ones too.</summary>
	internal static class Messages {
		static readonly Dictionary<string, MethodInfo> cache = new Dictionary<string, MethodInfo>();

		internal static MethodInfo Find(Type type, string name, int argCount) {
			string key = type.FullName + ":" + name + ":" + argCount;
			if (cache.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethod);
				if (found != null) break;
			}
			cache[key] = found;
			return found;
		}

		/// <summary>Calls the method when the component has it; an IEnumerator it returns runs as a coroutine.</summary>
		internal static void Send(MonoBehaviour target, string name, params object[] args) {
			MethodInfo m = Find(target.GetType(), name, args.Length);
			if (m == null) m = args.Length > 0 ? Find(target.GetType(), name, 0) : null;
			if (m == null) return;
			object result = Invoke(target, m, m.GetParameters().Length == 0 ? null : args);
			// Any message that returns an IEnumerator runs as a coroutine here, Update and Awake
			// included; Unity accepts coroutines for Start and some event messages but rejects
			// Awake and Update with an error.
			if (result is IEnumerator routine && !target.destroyed) Coroutines.Start(target, routine, name);
		}

		internal static object Call(MonoBehaviour target, string name) {
			MethodInfo m = Find(target.GetType(), name, 0);
			if (m == null) {
				Debug.LogError("Method " + name + " not found on " + target.GetType().Name);
				return null;
			}
			return Invoke(target, m, null);
		}

		static object Invoke(MonoBehaviour target, MethodInfo m, object[] args) {
			try {
				return m.Invoke(target, args);
			} catch (TargetInvocationException e) {
				Host.ReportException(e.InnerException ?? e);
				return null;
			}
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForSecondsRealtime : YieldInstruction {
		internal readonly float seconds;
		public WaitForSecondsRealtime(float time) { seconds = time; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal object waitingOn;
		internal float resumeAt;
		internal Coroutines.Phase phase = Coroutines.Phase.Update;
		internal bool done;
		internal int startedFrame;

		internal void Stop() {
			done = true;
			owner.coroutines.Remove(this);
		}
	}

	internal static class Coroutines {
		internal enum Phase { Update, FixedUpdate, EndOfFrame }
		static readonly List<Coroutine> running = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName) {
			var c = new Coroutine { owner = owner, routine = routine, methodName = methodName, startedFrame = Time.frameCount };
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				c.done = true;
				return c;
			}
			owner.coroutines.Add(c);
			running.Add(c);
			Step(c);
			return c;
		}

		internal static void Clear() {
			running.Clear();
		}

		static void Step(Coroutine c) {
			bool more;
			try {
				more = c.routine.MoveNext();
			} catch (Exception e) {
				Host.ReportException(e);
				more = false;
			}
			if (!more || c.done) {
				c.Stop();
				running.Remove(c);
				return;
			}
			object y = c.routine.Current;
			c.waitingOn = y;
			c.phase = Phase.Update;
			if (y is WaitForSeconds ws) c.resumeAt = Time.time + ws.seconds;
			else if (y is WaitForSecondsRealtime wr) c.resumeAt = Time.realtimeSinceStartup + wr.seconds;
			else if (y is WaitForFixedUpdate) c.phase = Phase.FixedUpdate;
			else if (y is WaitForEndOfFrame) c.phase = Phase.EndOfFrame;
			else if (y is IEnumerator nested) c.waitingOn = Start(c.owner, nested, null);
			c.startedFrame = Time.frameCount;
		}

		static bool Ready(Coroutine c, Phase phase) {
			if (c.phase != phase) return false;
			object y = c.waitingOn;
			if (phase == Phase.Update && c.startedFrame == Time.frameCount) return false;
			if (y is WaitForSeconds) return Time.time >= c.resumeAt - 1e-5f;
			if (y is WaitForSecondsRealtime) return Time.realtimeSinceStartup >= c.resumeAt - 1e-5f;
			if (y is Coroutine other) return other.done;
			if (y is AsyncOperation op) return op.isDone;
			return true;
		}

		internal static void Resume(Phase phase) {
			foreach (var c in running.ToList()) {
				if (c.done) {
					running.Remove(c);
					continue;
				}
				if (Ready(c, phase)) Step(c);
			}
		}
	}

	/// <summary>Copies an object tree the way Instantiate does: serialized field values, with references
	/// into the copied tree pointing to the copy.</summary>
	internal static class Cloner {
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation) {
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) {
				var copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, original.GetType(), new Dictionary<object, object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>();
			bool wasBuilding = World.Building;
			World.Building = true;
			GameObject clone = CloneTree(source, null, map);
			foreach (var pair in map.ToList()) {
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, c.GetType(), map);
			}
			clone.name = source.name + "(Clone)";
			if (position.HasValue) clone.transform.position = position.Value;
			if (rotation.HasValue) clone.transform.rotation = rotation.Value;
			World.Building = wasBuilding;
			if (!wasBuilding) {
				foreach (var g in World.Tree(clone).ToList())
					foreach (var c in g.components.ToList()) if (g.activeInHierarchy) World.Wake(c);
			}
			return original is GameObject ? clone : (Object)map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map) {
			var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			if (!source.activeSelf) go.SetActive(false);
			go.transform.CopyLocal(source.transform);
			if (parent != null) {
				parent.children.Add(go.transform);
				typeof(Transform).GetField("parentTransform", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(go.transform, parent);
			}
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (var c in source.components) {
				if (c is Transform || c.destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObject = go;
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (var child in source.transform.children) CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		static bool IsStandIn(Type t) {
			return t.Assembly == typeof(Object).Assembly;
		}

		internal static void CopyFields(object from, object to, Type type, Dictionary<object, object> map) {
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
				bool standIn = IsStandIn(t);
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsNotSerialized || f.IsInitOnly && !standIn) continue;
					if (t == typeof(MonoBehaviour)) continue;
					if (!standIn && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (!standIn && !Serializable(f.FieldType)) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			}
		}

		static bool Serializable(Type t) {
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t)) return false;
			return t.IsValueType || t.IsSerializable;
		}

		static object CopyValue(object value, Dictionary<object, object> map) {
			// A null field stays null in the copy; Unity's serializer gives a field of a
			// serializable plain class a new instance instead, so such fields are not null after
			// Instantiate there.
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
			if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : value;
			if (value is Delegate) return value;
			if (value is Array a) {
				var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType) {
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (var item in list) copy.Add(CopyValue(item, map));
				return copy;
			}
			Type type = value.GetType();
			if (type.IsValueType || !type.IsSerializable) return value;
			var clone = Activator.CreateInstance(type, true);
			CopyFields(value, clone, type, map);
			return clone;
		}
	}
}
