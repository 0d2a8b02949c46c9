// Stand-in for the engine's UnityEvents (UnityEngine.Events) and UI components (UnityEngine.UI): they keep
// what is set on them and call their listeners; nothing is drawn. Calls wired in the inspector are set up
// by the host (Host.Wire) and copied with their object; listeners added from code are not.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.EventSystems;

namespace UnityEngine.Events {
	/// <summary>A call wired in the inspector: a public method of the target, by name, with fixed
	/// arguments, or with the event's own when there are none.</summary>
	[Serializable]
	internal sealed class PersistentCall {
		public Object target;
		public string methodName;
		public object[] arguments;

		internal void Invoke(object[] eventArgs) {
			if (target == null) return;
			object[] args = arguments.Length > 0 ? arguments : eventArgs;
			MethodInfo m = Method(args.Length);
			if (m == null && args.Length > 0) {
				m = Method(0);
				args = new object[0];
			}
			if (m == null) {
				Debug.LogError("Method " + methodName + " not found on " + target.GetType().Name);
				return;
			}
			try {
				m.Invoke(target, args);
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
			}
		}

		MethodInfo Method(int argCount) {
			return target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
				.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == argCount);
		}
	}

	[Serializable]
	public abstract class UnityEventBase {
		internal List<PersistentCall> persistentCalls = new List<PersistentCall>();
		[NonSerialized] internal List<Delegate> listeners = new List<Delegate>();

		/// <summary>Removes the listeners added from code; the wired calls stay.</summary>
		public void RemoveAllListeners() {
			listeners.Clear();
		}

		internal void InvokePersistent(params object[] eventArgs) {
			foreach (var call in persistentCalls.ToList()) call.Invoke(eventArgs);
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase {
		public void AddListener(UnityAction call) {
			listeners.Add(call);
		}

		public void Invoke() {
			InvokePersistent();
			foreach (UnityAction call in listeners.ToList()) call();
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase {
		public void AddListener(UnityAction<T0> call) {
			listeners.Add(call);
		}

		public void Invoke(T0 arg0) {
			InvokePersistent(arg0);
			foreach (UnityAction<T0> call in listeners.ToList()) call(arg0);
		}
	}
}

namespace UnityEngine.UI {
	using UnityEngine.Events;

	public abstract class Graphic : MonoBehaviour {
		Color graphicColor = Color.white;
		[NonSerialized] Coroutine fade;

		public virtual Color color {
			get { return graphicColor; }
			set { graphicColor = value; }
		}

		/// <summary>Moves color's alpha to alpha (clamped to 0..1) over duration seconds, at once when
		/// the duration is 0 or the object is inactive.</summary>
		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) {
			if (fade != null) StopCoroutine(fade);
			fade = null;
			alpha = Mathf.Clamp01(alpha);
			if (duration <= 0f || !gameObject.activeInHierarchy) SetAlpha(alpha);
			else fade = StartCoroutine(Fade(graphicColor.a, alpha, duration, ignoreTimeScale));
		}

		IEnumerator Fade(float from, float to, float duration, bool ignoreTimeScale) {
			for (float elapsed = 0f; elapsed < duration; ) {
				yield return null;
				elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
				SetAlpha(Mathf.Lerp(from, to, elapsed / duration));
			}
			fade = null;
		}

		void SetAlpha(float alpha) {
			Color c = color;
			c.a = alpha;
			color = c;
		}
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic {
		string content = "";

		public virtual string text {
			get { return content; }
			set { content = value ?? ""; }
		}
	}

	public class Image : MaskableGraphic {
		public Sprite sprite { get; set; }
	}

	public class RawImage : MaskableGraphic {
		public Texture texture { get; set; }
	}

	public class Selectable : MonoBehaviour {
		public bool interactable { get; set; } = true;

		/// <summary>Makes this the current EventSystem's selected object.</summary>
		public virtual void Select() {
			if (EventSystem.current == null) return;
			EventSystem.current.SetSelectedGameObject(gameObject);
		}
	}

	public class Button : Selectable {
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

		/// <summary>A click: onClick is invoked when the button is active, enabled and interactable.</summary>
		internal void Press() {
			if (!isActiveAndEnabled || !interactable) return;
			onClick.Invoke();
		}
	}

	public class Toggle : Selectable {
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		public ToggleEvent onValueChanged = new ToggleEvent();
		bool on;

		/// <summary>onValueChanged is invoked on each change.</summary>
		public bool isOn {
			get { return on; }
			set {
				if (on == value) return;
				on = value;
				onValueChanged.Invoke(on);
			}
		}
	}

	public class Slider : Selectable {
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		float min;
		float max = 1f;
		float current;

		public SliderEvent onValueChanged { get; set; } = new SliderEvent();

		public float minValue {
			get { return min; }
			set {
				if (min == value) return;
				min = value;
				Set(current);
			}
		}

		public float maxValue {
			get { return max; }
			set {
				if (max == value) return;
				max = value;
				Set(current);
			}
		}

		/// <summary>Clamped to minValue..maxValue; onValueChanged is invoked on each change.</summary>
		public float value {
			get { return current; }
			set { Set(value); }
		}

		public float normalizedValue {
			get { return Mathf.Approximately(min, max) ? 0f : Mathf.Clamp01((current - min) / (max - min)); }
			set { Set(Mathf.Lerp(min, max, value)); }
		}

		void Set(float input) {
			float v = Mathf.Clamp(input, min, max);
			if (current == v) return;
			current = v;
			onValueChanged.Invoke(v);
		}
	}

	public class InputField : Selectable {
		string content = "";

		public string text {
			get { return content; }
			set { content = value ?? ""; }
		}
	}
}
