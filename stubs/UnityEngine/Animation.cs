// Stand-in for the engine's particles and animation: ParticleSystem keeps whether it plays and its modules'
// values, Animator keeps its current state, triggers and bools until it is enabled again, Animation its
// states' speeds, and AnimationCurve evaluates its keys. Nothing is simulated or drawn.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public enum ParticleSystemGradientMode {
		Color = 0,
		Gradient = 1,
		TwoGradients = 3
	}

	public struct GradientColorKey {
		internal Color color;
		internal float time;

		public GradientColorKey(Color col, float time) {
			color = col;
			this.time = time;
		}
	}

	public struct GradientAlphaKey {
		internal float alpha;
		internal float time;

		public GradientAlphaKey(float alpha, float time) {
			this.alpha = alpha;
			this.time = time;
		}
	}

	[Serializable]
	public class Gradient {
		GradientColorKey[] colorKeys = new GradientColorKey[0];
		GradientAlphaKey[] alphaKeys = new GradientAlphaKey[0];

		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) {
			this.colorKeys = colorKeys;
			this.alphaKeys = alphaKeys;
		}
	}

	/// <summary>Plays from Play until Stop (with its child systems, as the engine's defaults do).</summary>
	public class ParticleSystem : Component {
		[NonSerialized] bool playing;
		bool emissionEnabled = true;
		MinMaxGradient mainStartColor = Color.white;

		public bool isPlaying { get { return playing; } }

		public EmissionModule emission { get { return new EmissionModule(this); } }

		public MainModule main { get { return new MainModule(this); } }

		public void Play() {
			foreach (var p in GetComponentsInChildren<ParticleSystem>()) p.playing = true;
		}

		public void Stop() {
			foreach (var p in GetComponentsInChildren<ParticleSystem>()) p.playing = false;
		}

		public void Clear() { }

		public void Emit(int count) { }

		/// <summary>Writes through to its system.</summary>
		public struct EmissionModule {
			readonly ParticleSystem system;

			internal EmissionModule(ParticleSystem system) {
				this.system = system;
			}

			public bool enabled {
				get { return system.emissionEnabled; }
				set { system.emissionEnabled = value; }
			}
		}

		/// <summary>Writes through to its system.</summary>
		public struct MainModule {
			readonly ParticleSystem system;

			internal MainModule(ParticleSystem system) {
				this.system = system;
			}

			public MinMaxGradient startColor {
				get { return system.mainStartColor; }
				set { system.mainStartColor = value; }
			}
		}

		[Serializable]
		public struct MinMaxGradient {
			ParticleSystemGradientMode gradientMode;
			Color gradientColor;
			Gradient gradientValue;

			public ParticleSystemGradientMode mode {
				get { return gradientMode; }
				set { gradientMode = value; }
			}

			public Color color { get { return gradientColor; } }

			public Gradient gradient { get { return gradientValue; } }

			public static implicit operator MinMaxGradient(Color color) {
				return new MinMaxGradient { gradientMode = ParticleSystemGradientMode.Color, gradientColor = color };
			}

			public static implicit operator MinMaxGradient(Gradient gradient) {
				return new MinMaxGradient { gradientMode = ParticleSystemGradientMode.Gradient, gradientValue = gradient };
			}
		}
	}

	public class AnimatorControllerParameter {
		public string name { get; internal set; }
	}

	public struct AnimatorStateInfo {
		internal string state;

		public bool IsName(string name) {
			return state == name;
		}
	}

	/// <summary>No state machine: Play sets the current state; triggers stay set until reset (or Rebind).</summary>
	public class Animator : Behaviour {
		[NonSerialized] string state = "";
		[NonSerialized] internal readonly Dictionary<string, bool> flags = new Dictionary<string, bool>();
		internal AnimatorControllerParameter[] parameterList = new AnimatorControllerParameter[0];

		public int parameterCount { get { return parameterList.Length; } }

		public AnimatorControllerParameter[] parameters { get { return (AnimatorControllerParameter[])parameterList.Clone(); } }

		public void Play(string stateName) {
			state = stateName;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
			return new AnimatorStateInfo { state = state };
		}

		public void SetTrigger(string name) {
			flags[name] = true;
		}

		public void ResetTrigger(string name) {
			flags[name] = false;
		}

		public void SetBool(string name, bool value) {
			flags[name] = value;
		}

		public void Rebind() {
			state = "";
			flags.Clear();
		}

		// As in the engine, an animator enabled again starts from its default state and parameters.
		[NonSerialized] bool wasEnabled;
		internal override void EngineEnabledChanged(bool enabled) {
			if (enabled && wasEnabled) Rebind();
			wasEnabled |= enabled;
		}
	}

	public class AnimationState {
		internal string name;

		internal AnimationState() { }

		public float speed { get; set; } = 1f;
	}

	/// <summary>Holds the states the host gives it.</summary>
	public class Animation : Behaviour, IEnumerable {
		internal List<AnimationState> states = new List<AnimationState>();

		public IEnumerator GetEnumerator() {
			return states.GetEnumerator();
		}
	}

	/// <summary>Linear between keys, held at the first and last keys' values outside them.</summary>
	[Serializable]
	public class AnimationCurve {
		internal Vector2[] keys = new Vector2[0];

		internal AnimationCurve() { }

		public float Evaluate(float time) {
			if (keys.Length == 0) return 0f;
			if (time <= keys[0].x) return keys[0].y;
			for (int i = 1; i < keys.Length; i++) {
				Vector2 a = keys[i - 1], b = keys[i];
				if (time <= b.x) return b.x == a.x ? b.y : a.y + (b.y - a.y) * (time - a.x) / (b.x - a.x);
			}
			return keys[keys.Length - 1].y;
		}
	}
}
