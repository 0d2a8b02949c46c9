// The host's controls for contacts, which the engine stand-in does not solve: the host says when a collider
// or a body touches, stays on or leaves another, and the engine's messages go out as the engine sends them.
namespace UnityEngine {
	public static partial class Host {
		public static void TriggerEnter(GameObject target, Collider other) {
			SendContact(target, "OnTriggerEnter", other);
		}

		public static void TriggerStay(GameObject target, Collider other) {
			SendContact(target, "OnTriggerStay", other);
		}

		public static void TriggerExit(GameObject target, Collider other) {
			SendContact(target, "OnTriggerExit", other);
		}

		/// <summary>target touches other; normal becomes the Collision's contacts[0].normal.</summary>
		public static void CollisionEnter(GameObject target, GameObject other, Vector3 normal) {
			SendContact(target, "OnCollisionEnter", MakeCollision(other, normal));
		}

		public static void CollisionStay(GameObject target, GameObject other, Vector3 normal) {
			SendContact(target, "OnCollisionStay", MakeCollision(other, normal));
		}

		public static void CollisionExit(GameObject target, GameObject other, Vector3 normal) {
			SendContact(target, "OnCollisionExit", MakeCollision(other, normal));
		}

		static Collision MakeCollision(GameObject other, Vector3 normal) {
			return new Collision { other = other, contactPoints = new[] { new ContactPoint { contactNormal = normal } } };
		}

		// To the collider's object, and also to the object of the Rigidbody it belongs to when that is a parent.
		static void SendContact(GameObject target, string message, object arg) {
			Rigidbody body = target.GetComponentInParent<Rigidbody>();
			Send(target, message, arg);
			if (body != null && body.gameObject != target) Send(body.gameObject, message, arg);
		}
	}
}
