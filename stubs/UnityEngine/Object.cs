// Stand-in for the engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour and
// Transform. Nothing is drawn; objects live in one static world that the host (Host) runs frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		string objectName = "";
		internal bool destroyed;

		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}

		static bool IsNull(Object o) {
			return (object)o == null || o.destroyed;
		}

		public static implicit operator bool(Object exists) {
			return !IsNull(exists);
		}

		public static bool operator ==(Object x, Object y) {
			bool xNull = IsNull(x), yNull = IsNull(y);
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) {
			return !(x == y);
		}

		public override bool Equals(object other) {
			return other is Object o ? this == o : other == null && IsNull(this);
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		public override string ToString() {
			return name + " (" + GetType().Name + ")";
		}

		public static void Destroy(Object obj) {
			if (IsNull(obj)) return;
			// Only GameObjects and Components go through the world's deferred removal; any other
			// object counts as destroyed at once, while Unity delays all destruction until after
			// the current Update loop.
			if (obj is GameObject || obj is Component) World.MarkForDestroy(obj);
			else obj.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// A child object, or a component on one, marks its whole root in this stub, while
			// Unity's DontDestroyOnLoad works only for root objects and components on them.
			if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object {
			return World.FindAll<T>().FirstOrDefault();
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			return World.FindAll<T>().ToArray();
		}

		public static Object Instantiate(Object original) {
			return Cloner.Clone(original, null, null);
		}

		public static T Instantiate<T>(T original) where T : Object {
			return (T)Cloner.Clone(original, null, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			return (T)Cloner.Clone(original, position, rotation);
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset;
		internal bool dontDestroyOnLoad;
		internal bool pendingDestroy;
		bool active = true;
		int objectLayer;
		string objectTag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) {
			this.name = name;
			var t = new Transform();
			t.gameObject = this;
			components.Add(t);
			World.Register(this);
		}

		public Transform transform {
			get { return (Transform)components[0]; }
		}

		public GameObject gameObject {
			get { return this; }
		}

		public string tag {
			get { return objectTag; }
			// Any string is accepted in this stub, while Unity throws when the tag is not defined
			// in the project's tag list.
			set { objectTag = value; }
		}

		public int layer {
			get { return objectLayer; }
			// Any int is accepted in this stub, while Unity reports an error for a layer outside 0
			// to 31.
			set { objectLayer = value; }
		}

		public bool activeSelf {
			get { return active; }
		}

		/// <summary>Active itself and all its parents, and part of the world (not an asset).</summary>
		public bool activeInHierarchy {
			get { return ActiveInTree && !isAsset && !destroyed; }
		}

		internal bool ActiveInTree {
			get {
				Transform p = transform.parent;
				return active && (p == null || p.gameObject.ActiveInTree);
			}
		}

		public bool CompareTag(string tag) {
			return objectTag == tag;
		}

		public void SetActive(bool value) {
			if (active == value) return;
			var before = World.ActiveStates(this);
			active = value;
			World.ApplyActiveChanges(before);
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponent(Type type) {
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (activeInHierarchy && !World.Building) World.Wake(c);
			return c;
		}

		public T GetComponent<T>() {
			foreach (var c in components) if (c is T t && !c.destroyed) return t;
			return default(T);
		}

		public Component GetComponent(Type type) {
			foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}

		public T[] GetComponents<T>() {
			return components.Where(c => !c.destroyed).OfType<T>().ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false) {
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		public Component GetComponentInChildren(Type type, bool includeInactive = false) {
			if (!includeInactive && !ActiveInTree) return null;
			Component c = GetComponent(type);
			if (c != null) return c;
			foreach (Transform child in transform) {
				c = child.gameObject.GetComponentInChildren(type, includeInactive);
				if (c != null) return c;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>() {
			var found = new List<T>();
			CollectInChildren(found);
			return found.ToArray();
		}

		void CollectInChildren<T>(List<T> found) {
			if (!ActiveInTree) return;
			found.AddRange(GetComponents<T>());
			foreach (Transform child in transform) child.gameObject.CollectInChildren(found);
		}

		public T GetComponentInParent<T>() {
			return (T)(object)GetComponentInParent(typeof(T));
		}

		public Component GetComponentInParent(Type type) {
			for (Transform t = transform; t != null; t = t.parent) {
				if (!t.gameObject.ActiveInTree) continue;
				Component c = t.gameObject.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}

		public void SendMessageUpwards(string methodName) {
			for (Transform t = transform; t != null; t = t.parent) {
				foreach (var b in t.gameObject.components.OfType<MonoBehaviour>().ToList()) Messages.Send(b, methodName);
			}
		}

		public static GameObject Find(string name) {
			return World.LiveObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
		}

		public static GameObject FindWithTag(string tag) {
			return FindGameObjectWithTag(tag);
		}

		public static GameObject FindGameObjectWithTag(string tag) {
			// A tag that is not defined gives null here, and an empty array from
			// FindGameObjectsWithTag below, unlike Unity, which throws for both.
			return World.LiveObjects().FirstOrDefault(g => g.activeInHierarchy && g.CompareTag(tag));
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return World.LiveObjects().Where(g => g.activeInHierarchy && g.CompareTag(tag)).ToArray();
		}
	}

	public class Component : Object {
		internal GameObject owner;
		internal bool awoken;
		internal bool started;

		public GameObject gameObject {
			get { return owner; }
			internal set { owner = value; }
		}

		public Transform transform {
			get { return owner.transform; }
		}

		public override string name {
			get { return owner.name; }
			set { owner.name = value; }
		}

		public string tag {
			get { return owner.tag; }
			set { owner.tag = value; }
		}

		public bool CompareTag(string tag) {
			return owner.CompareTag(tag);
		}

		public T GetComponent<T>() {
			return owner.GetComponent<T>();
		}

		public Component GetComponent(Type type) {
			return owner.GetComponent(type);
		}

		public T[] GetComponents<T>() {
			return owner.GetComponents<T>();
		}

		public T GetComponentInChildren<T>() {
			return owner.GetComponentInChildren<T>();
		}

		public Component GetComponentInChildren(Type t) {
			return owner.GetComponentInChildren(t);
		}

		public T[] GetComponentsInChildren<T>() {
			return owner.GetComponentsInChildren<T>();
		}

		public T GetComponentInParent<T>() {
			return owner.GetComponentInParent<T>();
		}

		public Component GetComponentInParent(Type t) {
			return owner.GetComponentInParent(t);
		}

		/// <summary>Called by the world on each fixed step for components of active objects (physics bodies).</summary>
		internal virtual void EngineFixedStep() { }

		/// <summary>Called by the world when the component is woken, enabled or disabled (stand-in bookkeeping).</summary>
		internal virtual void EngineEnabledChanged(bool enabled) { }
	}

	public class Behaviour : Component {
		bool isEnabled = true;

		public bool enabled {
			get { return isEnabled; }
			set {
				if (isEnabled == value) return;
				isEnabled = value;
				if (awoken && gameObject.activeInHierarchy) World.SetEnabled(this, value);
			}
		}

		public bool isActiveAndEnabled {
			get { return isEnabled && gameObject.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour {
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal readonly List<KeyValuePair<string, float>> invokes = new List<KeyValuePair<string, float>>();

		public static void print(object message) {
			Debug.Log(message);
		}

		public Coroutine StartCoroutine(IEnumerator routine) {
			return Coroutines.Start(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName) {
			var routine = Messages.Call(this, methodName) as IEnumerator;
			return routine == null ? null : Coroutines.Start(this, routine, methodName);
		}

		public void StopCoroutine(Coroutine routine) {
			if (routine != null) routine.Stop();
		}

		public void StopCoroutine(string methodName) {
			foreach (var c in coroutines.ToList()) if (c.methodName == methodName) c.Stop();
		}

		public void StopAllCoroutines() {
			foreach (var c in coroutines.ToList()) c.Stop();
		}

		public void Invoke(string methodName, float time) {
			invokes.Add(new KeyValuePair<string, float>(methodName, Time.time + time));
		}

		public void CancelInvoke() {
			invokes.Clear();
		}

		public void CancelInvoke(string methodName) {
			invokes.RemoveAll(i => i.Key == methodName);
		}
	}

	public enum Space { World, Self }

	public class Transform : Component, IEnumerable {
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPos = Vector3.zero;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;

		public Vector3 localPosition {
			get { return localPos; }
			set { localPos = value; }
		}

		public Quaternion localRotation {
			get { return localRot; }
			set { localRot = value; }
		}

		public Vector3 localScale {
			get { return localScl; }
			set { localScl = value; }
		}

		public Vector3 localEulerAngles {
			get { return localRot.eulerAngles; }
			set { localRot = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale {
			get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); }
		}

		public Vector3 position {
			get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
			set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
			set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 up {
			get { return rotation * Vector3.up; }
			set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
		}

		public Vector3 right {
			get { return rotation * Vector3.right; }
			set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
		}

		public Vector3 forward {
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value, Vector3.up); }
		}

		public Transform parent {
			get { return parentTransform; }
			set { SetParent(value); }
		}

		public Transform root {
			get { return parentTransform == null ? this : parentTransform.root; }
		}

		public int childCount {
			get { return children.Count; }
		}

		public Transform GetChild(int index) {
			return children[index];
		}

		public IEnumerator GetEnumerator() {
			return children.ToList().GetEnumerator();
		}

		/// <summary>Finds a child by name, or a descendant by a path of names separated by '/'.</summary>
		public Transform Find(string n) {
			Transform t = this;
			foreach (string part in n.Split('/')) {
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public void SetParent(Transform p) {
			// Only world position and rotation are kept across the reparent and localScale is left
			// as it was, while Unity's SetParent with its default worldPositionStays also adjusts
			// local scale.
			Vector3 pos = position;
			Quaternion rot = rotation;
			var before = World.ActiveStates(gameObject);
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = p;
			if (p != null) p.children.Add(this);
			position = pos;
			rotation = rot;
			World.ApplyActiveChanges(before);
		}

		public Vector3 TransformPoint(Vector3 p) {
			Vector3 local = localPos + localRot * Vector3.Scale(localScl, p);
			return parentTransform == null ? local : parentTransform.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 inParent = parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(localRot) * (inParent - localPos);
			return new Vector3(Divide(v.x, localScl.x), Divide(v.y, localScl.y), Divide(v.z, localScl.z));
		}

		static float Divide(float a, float b) {
			return b == 0f ? 0f : a / b;
		}

		public Vector3 TransformDirection(Vector3 direction) {
			return rotation * direction;
		}

		public Vector3 InverseTransformDirection(Vector3 direction) {
			return Quaternion.Inverse(rotation) * direction;
		}

		public void Rotate(float xAngle, float yAngle, float zAngle) {
			localRot = localRot * Quaternion.Euler(xAngle, yAngle, zAngle);
		}

		public void Rotate(Vector3 eulers) {
			Rotate(eulers.x, eulers.y, eulers.z);
		}

		public void Rotate(Vector3 axis, float angle) {
			localRot = localRot * Quaternion.AngleAxis(angle, axis);
		}

		public void Translate(Vector3 translation, Space relativeTo) {
			position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
		}

		internal void CopyLocal(Transform from) {
			localPos = from.localPos;
			localRot = from.localRot;
			localScl = from.localScl;
		}
	}
}
