// Host controls for the InControl stand-in: the one device's controls.
using InControl;

namespace UnityEngine {
	public static partial class Host {
		/// <summary>Sets a control of the device (0 to 1), read from the next frame; a press makes the device the active, listed one.</summary>
		public static void Control(InputControlType control, float value) {
			InputManager.Control(control, value);
		}
	}
}
