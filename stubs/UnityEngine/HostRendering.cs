// The host's makers of blank placeholder art (the engine loads such assets from the project instead).
namespace UnityEngine {
	public static partial class Host {
		public static Material Material(string name) {
			return new Material { name = name };
		}

		public static Texture2D Texture(string name, int width, int height) {
			return new Texture2D { name = name, width = width, height = height };
		}

		public static RenderTexture RenderTexture(string name, int width, int height) {
			return new RenderTexture { name = name, width = width, height = height };
		}

		public static Sprite Sprite(string name) {
			return new Sprite { name = name };
		}

		public static Mesh Mesh(string name) {
			return new Mesh { name = name };
		}

		public static Font Font(string name) {
			return new Font { name = name };
		}
	}
}
