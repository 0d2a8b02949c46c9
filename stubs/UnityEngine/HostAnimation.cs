// The host's controls for animation, which the engine takes from animation assets: an Animator's parameter
// names, an Animation's states and a curve's keys; and a read of an Animator's triggers and bools.
using System.Linq;

namespace UnityEngine {
	public static partial class Host {
		public static void AnimatorParameters(Animator a, params string[] names) {
			a.parameterList = names.Select(n => new AnimatorControllerParameter { name = n }).ToArray();
		}

		/// <summary>Whether the trigger or bool of that name is set.</summary>
		public static bool AnimatorFlag(Animator a, string name) {
			return a.flags.TryGetValue(name, out bool value) && value;
		}

		public static void AnimationStates(Animation a, params string[] names) {
			a.states = names.Select(n => new AnimationState { name = n }).ToList();
		}

		/// <summary>A curve through the keys, each (time, value).</summary>
		public static AnimationCurve Curve(params Vector2[] keys) {
			return new AnimationCurve { keys = keys.OrderBy(k => k.x).ToArray() };
		}
	}
}
