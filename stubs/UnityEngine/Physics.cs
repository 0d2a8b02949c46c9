// Stand-in for the engine's physics: Rigidbody moves by its velocity under gravity and drag each fixed step,
// colliders are boxes used for bounds and raycasts, and contacts are not solved: the host delivers the
// collision and trigger messages (HostPhysics.cs).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum ForceMode {
		Force = 0,
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5
	}

	/// <summary>Mass 1. Forces gather until the next fixed step, as in the engine.</summary>
	public class Rigidbody : Component {
		[NonSerialized] Vector3 bodyVelocity;
		[NonSerialized] Vector3 pendingChange;
		float bodyDrag;
		bool gravity = true;
		bool kinematic;

		public Vector3 velocity {
			get { return bodyVelocity; }
			set { bodyVelocity = value; }
		}

		public float drag {
			get { return bodyDrag; }
			set { bodyDrag = value; }
		}

		public bool useGravity {
			get { return gravity; }
			set { gravity = value; }
		}

		public bool isKinematic {
			get { return kinematic; }
			set { kinematic = value; }
		}

		public Quaternion rotation {
			get { return transform.rotation; }
			set { transform.rotation = value; }
		}

		/// <summary>
		/// Sets the rotation at once here; Unity instead moves the body to it during the next
		/// physics step, so transform.rotation reads the new value sooner in this stub.
		/// </summary>
		public void MoveRotation(Quaternion rot) {
			transform.rotation = rot;
		}

		public void AddForce(Vector3 force) {
			AddForce(force, ForceMode.Force);
		}

		/// <summary>
		/// With mass fixed at 1, only Force and Acceleration are scaled, by fixedDeltaTime; Unity
		/// also divides Force and Impulse by the body's mass.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode) {
			if (mode == ForceMode.Force || mode == ForceMode.Acceleration) force *= Time.fixedDeltaTime;
			pendingChange += force;
		}

		public void AddRelativeForce(Vector3 force) {
			AddForce(transform.TransformDirection(force));
		}

		public void AddRelativeForce(float x, float y, float z) {
			AddRelativeForce(new Vector3(x, y, z));
		}

		internal override void EngineFixedStep() {
			Vector3 change = pendingChange;
			pendingChange = Vector3.zero;
			if (kinematic) return;
			float dt = Time.fixedDeltaTime;
			bodyVelocity += change;
			if (gravity) bodyVelocity += Physics.gravity * dt;
			bodyVelocity *= Math.Max(0f, 1f - bodyDrag * dt);
			transform.position += bodyVelocity * dt;
		}
	}

	public class PhysicMaterial : Object {
		public PhysicMaterial(string name) {
			this.name = name;
		}
	}

	/// <summary>A box in the object's space; its world bounds ignore rotation.</summary>
	public class Collider : Component {
		bool colliderEnabled = true;
		bool trigger;
		PhysicMaterial physicMaterial;

		public bool enabled {
			get { return colliderEnabled; }
			set { colliderEnabled = value; }
		}

		public bool isTrigger {
			get { return trigger; }
			set { trigger = value; }
		}

		public PhysicMaterial material {
			get { return physicMaterial; }
			set { physicMaterial = value; }
		}

		internal virtual Vector3 BoxCenter { get { return Vector3.zero; } }
		internal virtual Vector3 BoxSize { get { return Vector3.one; } }

		public Bounds bounds {
			get {
				Vector3 scale = transform.lossyScale;
				scale = new Vector3(Math.Abs(scale.x), Math.Abs(scale.y), Math.Abs(scale.z));
				return new Bounds(transform.position + Vector3.Scale(scale, BoxCenter), Vector3.Scale(scale, BoxSize));
			}
		}
	}

	public class BoxCollider : Collider {
		Vector3 boxCenter = Vector3.zero;
		Vector3 boxSize = Vector3.one;

		public Vector3 center {
			get { return boxCenter; }
			set { boxCenter = value; }
		}

		public Vector3 size {
			get { return boxSize; }
			set { boxSize = value; }
		}

		internal override Vector3 BoxCenter { get { return boxCenter; } }
		internal override Vector3 BoxSize { get { return boxSize; } }
	}

	/// <summary>The engine's default capsule (radius 0.5, height 2, upright) taken as its box.</summary>
	public class CapsuleCollider : Collider {
		internal override Vector3 BoxSize { get { return new Vector3(1f, 2f, 1f); } }
	}

	public struct ContactPoint {
		internal Vector3 contactNormal;

		public Vector3 normal { get { return contactNormal; } }
	}

	public class Collision {
		internal GameObject other;
		internal ContactPoint[] contactPoints;

		public GameObject gameObject { get { return other; } }
		public ContactPoint[] contacts { get { return contactPoints; } }
	}

	public struct RaycastHit {
		Vector3 hitPoint;
		internal Collider hitCollider;
		internal float hitDistance;

		public Vector3 point {
			get { return hitPoint; }
			set { hitPoint = value; }
		}

		public Collider collider { get { return hitCollider; } }

		public float distance { get { return hitDistance; } }

		/// <summary>The attached Rigidbody's transform, else the collider's, as in the engine.</summary>
		public Transform transform {
			get {
				if (hitCollider == null) return null;
				Rigidbody body = hitCollider.GetComponentInParent<Rigidbody>();
				return body != null ? body.transform : hitCollider.transform;
			}
		}
	}

	public static class Physics {
		const int DefaultRaycastLayers = ~(1 << 2);
		static Vector3 gravityValue;
		static float contactOffset;

		static Physics() {
			Reset();
			EngineHooks.WorldReset += Reset;
		}

		/// <summary>
		/// Gravity and the contact offset return to these defaults whenever the host resets the
		/// world, which Unity has no counterpart for.
		/// </summary>
		static void Reset() {
			gravityValue = new Vector3(0f, -9.81f, 0f);
			contactOffset = 0.01f;
		}

		public static Vector3 gravity {
			get { return gravityValue; }
			set { gravityValue = value; }
		}

		public static float defaultContactOffset {
			get { return contactOffset; }
			set { contactOffset = value; }
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) {
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		}

		/// <summary>The nearest enabled collider box of an active object on the mask's layers; boxes the ray starts
		/// inside are not hit.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (var c in World.FindAll<Collider>()) {
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (!c.bounds.IntersectRay(ray, out float d) || d < 0f || d > maxDistance) continue;
				if (found && d >= hitInfo.hitDistance) continue;
				found = true;
				hitInfo.hitCollider = c;
				hitInfo.hitDistance = d;
				hitInfo.point = ray.GetPoint(d);
			}
			return found;
		}
	}

	public struct LayerMask {
		int mask;

		/// <summary>
		/// Only these six names resolve; Unity reads the project's layer names, so a layer named
		/// there but not listed here gives -1 and adds nothing to GetMask.
		/// </summary>
		static readonly Dictionary<string, int> layers = new Dictionary<string, int> {
			{ "Default", 0 },
			{ "TransparentFX", 1 },
			{ "Ignore Raycast", 2 },
			{ "Water", 4 },
			{ "UI", 5 },
			{ "Player", 8 }
		};

		public static implicit operator int(LayerMask mask) {
			return mask.mask;
		}

		public static int NameToLayer(string layerName) {
			return layers.TryGetValue(layerName, out int layer) ? layer : -1;
		}

		public static int GetMask(params string[] layerNames) {
			int result = 0;
			foreach (string n in layerNames) {
				int layer = NameToLayer(n);
				if (layer >= 0) result |= 1 << layer;
			}
			return result;
		}
	}
}
