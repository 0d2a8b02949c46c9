// Stand-in for the post-processing stack v1 (UnityEngine.PostProcessing): a camera's behaviour holds a
// profile, and a profile's models hold whether they are on. Nothing is drawn.
using System;

namespace UnityEngine.PostProcessing {
	public class PostProcessingBehaviour : Behaviour {
		public PostProcessingProfile profile;
	}

	/// <summary>A profile asset; the host makes one with new.</summary>
	public class PostProcessingProfile : Object {
		public AntialiasingModel antialiasing = new AntialiasingModel();
	}

	[Serializable]
	public abstract class PostProcessingModel {
		public bool enabled { get; set; }
	}

	[Serializable]
	public class AntialiasingModel : PostProcessingModel { }
}
