// Stand-in for the standard image effects (UnityStandardAssets.ImageEffects): camera components that keep
// the settings the game changes. Nothing is drawn.
namespace UnityStandardAssets.ImageEffects {
	public class Bloom : UnityEngine.Behaviour {
		public float bloomIntensity = 0.5f;
		public UnityEngine.Color bloomThresholdColor = UnityEngine.Color.white;
	}

	public class Blur : UnityEngine.Behaviour { }

	public class GlobalFog : UnityEngine.Behaviour { }
}
