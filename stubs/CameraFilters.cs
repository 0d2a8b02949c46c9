// Stand-in for the camera filter components (CameraFilterPack_*): they keep the values the game sets and
// draw nothing. While enabled, each frame a filter takes its Change* value as its current one (Radius,
// Intensity, Distortion), which starts as the current value.
using UnityEngine;

public class CameraFilterPack_AAA_SuperHexagon : MonoBehaviour {
	public float Radius;
	public float ChangeRadius;

	void Start() {
		ChangeRadius = Radius;
	}

	void Update() {
		Radius = ChangeRadius;
	}
}

public class CameraFilterPack_Blur_Radial_Fast : MonoBehaviour {
	public float Intensity;
	public float ChangeValue;

	void Start() {
		ChangeValue = Intensity;
	}

	void Update() {
		Intensity = ChangeValue;
	}
}

public class CameraFilterPack_Distortion_FishEye : MonoBehaviour {
	/// <summary>Starts at 0.5, where the game turns the filter off.</summary>
	public float Distortion = 0.5f;
	public float ChangeDistortion = 0.5f;

	void Start() {
		ChangeDistortion = Distortion;
	}

	void Update() {
		Distortion = ChangeDistortion;
	}
}

/// <summary>The shake's two amplitudes are shared by every quake filter.</summary>
public class CameraFilterPack_FX_EarthQuake : Behaviour {
	public static float ChangeValue2;
	public static float ChangeValue3;
	public float Speed;

	static CameraFilterPack_FX_EarthQuake() {
		EngineHooks.WorldReset += () => {
			ChangeValue2 = 0f;
			ChangeValue3 = 0f;
		};
	}
}

public class CameraFilterPack_TV_VHS_Rewind : Behaviour { }
