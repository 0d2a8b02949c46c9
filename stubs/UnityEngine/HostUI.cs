// The host's controls for the UI stand-in: clicking a button, and wiring calls as the inspector does.
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine {
	public static partial class Host {
		/// <summary>A click on the button: its onClick runs when it is active, enabled and interactable.</summary>
		public static void Click(Button button) {
			button.Press();
		}

		/// <summary>Wires a call as the inspector does: the target's public method by name, with these
		/// arguments, or with the event's own when none are given. It is copied with its object.</summary>
		public static void Wire(UnityEventBase unityEvent, Object target, string methodName, params object[] arguments) {
			unityEvent.persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, arguments = arguments });
		}
	}
}
