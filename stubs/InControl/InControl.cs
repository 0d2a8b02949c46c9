// Stand-in for the InControl input library: action sets whose actions read the engine stand-in's keys and
// mouse and one device the host controls, once a frame, with default bindings, saving and loading of the
// bindings, and rebinding by listening for the next key, mouse button or device control pressed.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

namespace InControl {
	public enum BindingSourceType { None, DeviceBindingSource, KeyBindingSource, MouseBindingSource, UnknownDeviceBindingSource }

	/// <summary>Keyboard keys, named as the engine's KeyCode; Control is either control key.</summary>
	public enum Key {
		Backspace, Tab, Return, Escape, Space, Delete,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow, DownArrow, RightArrow, LeftArrow,
		F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Control
	}

	/// <summary>Mouse buttons (Mouse0 to Mouse2) and the positive and negative sides of the "Mouse X" and "Mouse Y" axes.</summary>
	public enum Mouse { LeftButton, RightButton, MiddleButton, NegativeX, PositiveX, NegativeY, PositiveY }

	public enum InputControlType {
		LeftStickUp, LeftStickDown, LeftStickLeft, LeftStickRight,
		RightStickUp, RightStickDown, RightStickLeft, RightStickRight,
		DPadUp, DPadDown, DPadLeft, DPadRight,
		Action1, Action2, Action3, Action4,
		LeftBumper, RightBumper, LeftTrigger, RightTrigger,
		Command
	}

	/// <summary>A control with a value taken once a frame; it is on while the value is not zero.</summary>
	public class OneAxisInputControl {
		float value, lastValue;

		internal void Commit(float next) {
			lastValue = value;
			value = next;
		}

		public float Value { get { return value; } }
		public bool State { get { return value != 0f; } }
		public bool WasPressed { get { return value != 0f && lastValue == 0f; } }
		public bool WasReleased { get { return value == 0f && lastValue != 0f; } }

		public static implicit operator bool(OneAxisInputControl instance) {
			return instance.State;
		}
	}

	public class InputControl : OneAxisInputControl { }

	public class TwoAxisInputControl {
		readonly OneAxisInputControl left = new OneAxisInputControl();
		readonly OneAxisInputControl right = new OneAxisInputControl();

		public float X { get; private set; }
		public float Y { get; private set; }
		public OneAxisInputControl Left { get { return left; } }
		public OneAxisInputControl Right { get { return right; } }

		internal void Commit(float x, float y) {
			X = x;
			Y = y;
			left.Commit(Math.Max(0f, -x));
			right.Commit(Math.Max(0f, x));
		}
	}

	public abstract class BindingSource {
		internal float lastValue;

		public abstract string Name { get; }
		public abstract BindingSourceType BindingSourceType { get; }
		internal abstract float Value { get; }
		/// <summary>The binding as Save writes it: K, M or D, a colon, then the keys, mouse input or control.</summary>
		internal abstract string Code { get; }

		internal virtual bool Same(BindingSource other) {
			return Code == other.Code;
		}

		public static bool operator ==(BindingSource a, BindingSource b) {
			if (ReferenceEquals(a, b)) return true;
			if (a is null || b is null) return false;
			return a.Same(b);
		}

		public static bool operator !=(BindingSource a, BindingSource b) {
			return !(a == b);
		}

		internal static BindingSource Parse(string code) {
			string rest = code.Substring(2);
			if (code[0] == 'K') return new KeyBindingSource(rest.Split('+').Select(Enum.Parse<Key>).ToArray());
			if (code[0] == 'M') return new MouseBindingSource(Enum.Parse<Mouse>(rest));
			return new DeviceBindingSource(Enum.Parse<InputControlType>(rest));
		}

		/// <summary>"LeftStickUp" as "Left Stick Up".</summary>
		internal static string Spaced(string name) {
			var text = new System.Text.StringBuilder();
			for (int i = 0; i < name.Length; i++) {
				if (i > 0 && char.IsUpper(name[i]) && char.IsLower(name[i - 1])) text.Append(' ');
				text.Append(name[i]);
			}
			return text.ToString();
		}
	}

	public struct KeyCombo {
		internal readonly Key[] keys;

		public KeyCombo(params Key[] keys) {
			this.keys = keys;
		}
	}

	/// <summary>On while all its keys are held; named like "Left Shift", "Up Arrow", "W" or "Control + L".</summary>
	public class KeyBindingSource : BindingSource {
		static readonly Dictionary<Key, KeyCode> codes = Enum.GetValues<Key>().Where(k => k != Key.Control)
			.ToDictionary(k => k, k => Enum.Parse<KeyCode>(k.ToString()));
		internal readonly Key[] keys;

		public KeyBindingSource(params Key[] keys) {
			this.keys = keys;
		}

		public override string Name { get { return string.Join(" + ", keys.Select(KeyName)); } }
		public override BindingSourceType BindingSourceType { get { return BindingSourceType.KeyBindingSource; } }
		internal override float Value { get { return keys.All(Held) ? 1f : 0f; } }
		internal override string Code { get { return "K:" + string.Join("+", keys); } }

		internal override bool Same(BindingSource other) {
			return other is KeyBindingSource k && keys.OrderBy(x => x).SequenceEqual(k.keys.OrderBy(x => x));
		}

		static string KeyName(Key key) {
			string name = key.ToString();
			return name.StartsWith("Alpha") ? name.Substring(5) : Spaced(name);
		}

		internal static bool Held(Key key) {
			if (key == Key.Control) return Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
			return Input.GetKey(codes[key]);
		}

		internal static bool Down(Key key) {
			return Input.GetKeyDown(codes[key]);
		}
	}

	/// <summary>Named as the Mouse value: "LeftButton", "RightButton", "MiddleButton", "PositiveX"...</summary>
	public class MouseBindingSource : BindingSource {
		readonly Mouse control;

		internal MouseBindingSource(Mouse control) {
			this.control = control;
		}

		public override string Name { get { return control.ToString(); } }
		public override BindingSourceType BindingSourceType { get { return BindingSourceType.MouseBindingSource; } }
		internal override string Code { get { return "M:" + control; } }

		internal override float Value {
			get {
				if (control <= Mouse.MiddleButton) return Input.GetMouseButton((int)control) ? 1f : 0f;
				float axis = Input.GetAxis(control <= Mouse.PositiveX ? "Mouse X" : "Mouse Y");
				return Math.Max(0f, control == Mouse.NegativeX || control == Mouse.NegativeY ? -axis : axis);
			}
		}
	}

	/// <summary>A control of the active device, named like "Left Trigger", "Right Bumper" or "Action1".</summary>
	public class DeviceBindingSource : BindingSource {
		readonly InputControlType control;

		internal DeviceBindingSource(InputControlType control) {
			this.control = control;
		}

		public override string Name { get { return Spaced(control.ToString()); } }
		public override BindingSourceType BindingSourceType { get { return BindingSourceType.DeviceBindingSource; } }
		internal override float Value { get { return InputManager.ActiveDevice.GetControl(control).Value; } }
		internal override string Code { get { return "D:" + control; } }
	}

	/// <summary>What listening for a binding takes, and what it does with the binding found.</summary>
	public class BindingListenOptions {
		public bool IncludeControllers = true;
		public bool IncludeMouseButtons;
		/// <summary>When false, shift, control and alt are not taken alone but held with the next key as a combo.</summary>
		public bool IncludeModifiersAsFirstClassKeys;
		/// <summary>0 for no limit; else the oldest bindings of the found one's type go to make room.</summary>
		public uint MaxAllowedBindingsPerType;
		/// <summary>Removes the found binding from the set's other actions.</summary>
		public bool UnsetDuplicateBindingsOnSet;
		/// <summary>Returning false refuses the binding; listening goes on unless stopped.</summary>
		public Func<PlayerAction, BindingSource, bool> OnBindingFound;
		public Action<PlayerAction, BindingSource> OnBindingAdded;
	}

	/// <summary>A button-like action: its value is the largest of its bindings' values.</summary>
	public class PlayerAction : OneAxisInputControl {
		internal readonly string name;
		readonly PlayerActionSet owner;
		readonly List<BindingSource> defaults = new List<BindingSource>();
		internal List<BindingSource> bindings = new List<BindingSource>();

		internal PlayerAction(string name, PlayerActionSet owner) {
			this.name = name;
			this.owner = owner;
		}

		public ReadOnlyCollection<BindingSource> Bindings { get { return bindings.AsReadOnly(); } }

		public void AddDefaultBinding(params Key[] keys) {
			AddDefault(new KeyBindingSource(keys));
		}

		public void AddDefaultBinding(KeyCombo keyCombo) {
			AddDefault(new KeyBindingSource(keyCombo.keys));
		}

		public void AddDefaultBinding(Mouse control) {
			AddDefault(new MouseBindingSource(control));
		}

		public void AddDefaultBinding(InputControlType control) {
			AddDefault(new DeviceBindingSource(control));
		}

		void AddDefault(BindingSource binding) {
			if (defaults.Any(b => b == binding)) return;
			defaults.Add(binding);
			if (!bindings.Any(b => b == binding)) bindings.Add(binding);
		}

		public void ListenForBinding() {
			owner.listening = this;
		}

		public void StopListeningForBinding() {
			if (owner.listening == this) owner.listening = null;
		}

		internal void ResetBindings() {
			bindings = new List<BindingSource>(defaults);
		}

		/// <summary>Takes this frame's value; returns the type of a binding that came on this frame, else None.</summary>
		internal BindingSourceType Update(bool enabled) {
			BindingSourceType used = BindingSourceType.None;
			float value = 0f;
			if (enabled) {
				foreach (var b in bindings) {
					float v = b.Value;
					if (v != 0f && b.lastValue == 0f) used = b.BindingSourceType;
					b.lastValue = v;
					value = Math.Max(value, v);
				}
			}
			Commit(value);
			return used;
		}
	}

	/// <summary>Value is the positive action's value less the negative one's.</summary>
	public class PlayerOneAxisAction : OneAxisInputControl {
		readonly PlayerAction negative, positive;

		internal PlayerOneAxisAction(PlayerAction negative, PlayerAction positive) {
			this.negative = negative;
			this.positive = positive;
		}

		internal void Update() {
			Commit(positive.Value - negative.Value);
		}
	}

	public class PlayerTwoAxisAction : TwoAxisInputControl {
		readonly PlayerAction negativeX, positiveX, negativeY, positiveY;

		internal PlayerTwoAxisAction(PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY) {
			this.negativeX = negativeX;
			this.positiveX = positiveX;
			this.negativeY = negativeY;
			this.positiveY = positiveY;
		}

		internal void Update() {
			Commit(positiveX.Value - negativeX.Value, positiveY.Value - negativeY.Value);
		}
	}

	/// <summary>A set of actions, updated each frame from its making until Destroy.</summary>
	public abstract class PlayerActionSet {
		readonly List<PlayerAction> actions = new List<PlayerAction>();
		readonly List<PlayerOneAxisAction> oneAxisActions = new List<PlayerOneAxisAction>();
		readonly List<PlayerTwoAxisAction> twoAxisActions = new List<PlayerTwoAxisAction>();
		internal PlayerAction listening;
		BindingSourceType lastInputType;

		public bool Enabled { get; set; } = true;
		public BindingListenOptions ListenOptions { get; set; } = new BindingListenOptions();
		public event Action<BindingSourceType> OnLastInputTypeChanged;

		protected PlayerActionSet() {
			InputManager.sets.Add(this);
		}

		public PlayerAction CreatePlayerAction(string name) {
			var action = new PlayerAction(name, this);
			actions.Add(action);
			return action;
		}

		public PlayerOneAxisAction CreateOneAxisPlayerAction(PlayerAction negativeAction, PlayerAction positiveAction) {
			var action = new PlayerOneAxisAction(negativeAction, positiveAction);
			oneAxisActions.Add(action);
			return action;
		}

		public PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction negativeXAction, PlayerAction positiveXAction, PlayerAction negativeYAction, PlayerAction positiveYAction) {
			var action = new PlayerTwoAxisAction(negativeXAction, positiveXAction, negativeYAction, positiveYAction);
			twoAxisActions.Add(action);
			return action;
		}

		public void Destroy() {
			InputManager.sets.Remove(this);
		}

		/// <summary>Each action back to its default bindings.</summary>
		public void Reset() {
			foreach (var action in actions) action.ResetBindings();
		}

		/// <summary>One line an action: its name, then its bindings, tab separated.</summary>
		public string Save() {
			return string.Join("\n", actions.Select(a => a.name + string.Concat(a.bindings.Select(b => "\t" + b.Code))));
		}

		/// <summary>Gives each action named in the data the bindings saved for it.</summary>
		public void Load(string data) {
			foreach (string line in data.Split('\n')) {
				string[] parts = line.Split('\t');
				PlayerAction action = actions.FirstOrDefault(a => a.name == parts[0]);
				if (action != null) action.bindings = parts.Skip(1).Select(BindingSource.Parse).ToList();
			}
		}

		internal void Update() {
			BindingSourceType used = BindingSourceType.None;
			foreach (var action in actions) {
				BindingSourceType type = action.Update(Enabled);
				if (type != BindingSourceType.None) used = type;
			}
			foreach (var action in oneAxisActions) action.Update();
			foreach (var action in twoAxisActions) action.Update();
			if (used != BindingSourceType.None && used != lastInputType) {
				lastInputType = used;
				OnLastInputTypeChanged?.Invoke(used);
			}
			if (listening != null && Enabled) Listen();
		}

		void Listen() {
			BindingListenOptions options = ListenOptions;
			BindingSource found = Pressed(options);
			if (found == null) return;
			PlayerAction action = listening;
			if (options.OnBindingFound != null && !options.OnBindingFound(action, found)) return;
			foreach (var other in actions) {
				if (other == action || options.UnsetDuplicateBindingsOnSet) other.bindings.RemoveAll(b => b == found);
			}
			if (options.MaxAllowedBindingsPerType > 0) {
				while (action.bindings.Count(b => b.BindingSourceType == found.BindingSourceType) >= options.MaxAllowedBindingsPerType)
					action.bindings.Remove(action.bindings.First(b => b.BindingSourceType == found.BindingSourceType));
			}
			action.bindings.Add(found);
			listening = null;
			options.OnBindingAdded?.Invoke(action, found);
		}

		/// <summary>The key, mouse button or device control that went down this frame, as the options allow.</summary>
		static BindingSource Pressed(BindingListenOptions options) {
			foreach (Key key in Enum.GetValues<Key>()) {
				if (key == Key.Control || !KeyBindingSource.Down(key)) continue;
				bool modifier = key >= Key.RightShift && key <= Key.LeftAlt;
				if (options.IncludeModifiersAsFirstClassKeys) return new KeyBindingSource(key);
				if (modifier) continue;
				var held = Enum.GetValues<Key>().Where(k => k >= Key.RightShift && k <= Key.LeftAlt && KeyBindingSource.Held(k));
				return new KeyBindingSource(held.Append(key).ToArray());
			}
			if (options.IncludeMouseButtons) {
				for (Mouse button = Mouse.LeftButton; button <= Mouse.MiddleButton; button++) {
					if (Input.GetKeyDown(KeyCode.Mouse0 + (int)button)) return new MouseBindingSource(button);
				}
			}
			if (options.IncludeControllers) {
				foreach (InputControlType control in Enum.GetValues<InputControlType>()) {
					if (InputManager.ActiveDevice.GetControl(control).WasPressed) return new DeviceBindingSource(control);
				}
			}
			return null;
		}
	}

	/// <summary>A gamepad whose control values the host sets (Host.Control).</summary>
	public class InputDevice {
		readonly Dictionary<InputControlType, InputControl> controls = Enum.GetValues<InputControlType>().ToDictionary(t => t, t => new InputControl());
		internal readonly Dictionary<InputControlType, float> raw = new Dictionary<InputControlType, float>();
		readonly TwoAxisInputControl direction = new TwoAxisInputControl();

		public InputControl Action2 { get { return controls[InputControlType.Action2]; } }
		public bool CommandWasReleased { get { return controls[InputControlType.Command].WasReleased; } }
		/// <summary>The left stick and the dpad together.</summary>
		public TwoAxisInputControl Direction { get { return direction; } }

		internal InputControl GetControl(InputControlType control) {
			return controls[control];
		}

		float Raw(InputControlType control) {
			return raw.TryGetValue(control, out float v) ? v : 0f;
		}

		float Side(InputControlType stick, InputControlType pad) {
			return Math.Max(Raw(stick), Raw(pad));
		}

		internal void Update() {
			foreach (var pair in controls) pair.Value.Commit(Raw(pair.Key));
			direction.Commit(Side(InputControlType.LeftStickRight, InputControlType.DPadRight) - Side(InputControlType.LeftStickLeft, InputControlType.DPadLeft),
				Side(InputControlType.LeftStickUp, InputControlType.DPadUp) - Side(InputControlType.LeftStickDown, InputControlType.DPadDown));
		}
	}

	/// <summary>The one device, listed in Devices once the host has pressed one of its controls, and the live action sets.</summary>
	public static class InputManager {
		internal static readonly List<PlayerActionSet> sets = new List<PlayerActionSet>();
		static readonly List<InputDevice> devices = new List<InputDevice>();
		static InputDevice device = new InputDevice();

		static InputManager() {
			EngineHooks.BeforeUpdate += Update;
			EngineHooks.WorldReset += () => {
				sets.Clear();
				devices.Clear();
				device = new InputDevice();
			};
		}

		public static InputDevice ActiveDevice { get { return device; } }
		public static ReadOnlyCollection<InputDevice> Devices { get { return devices.AsReadOnly(); } }

		internal static void Control(InputControlType control, float value) {
			device.raw[control] = value;
			if (value != 0f && !devices.Contains(device)) devices.Add(device);
		}

		static void Update() {
			device.Update();
			foreach (var set in sets.ToList()) set.Update();
		}
	}

	/// <summary>The UI input module that navigates menus from the device; here a plain component the game turns on and off.</summary>
	public class InControlInputModule : MonoBehaviour { }
}
