// Stand-in for UnityEngine's rendering types (the Unity engine is not available here): sizes are kept, pixels are blank.
namespace UnityEngine {
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

	public class Texture : Object {
		internal int w, h;
		public int width { get { return w; } }
		public int height { get { return h; } }
	}

	public sealed class Texture2D : Texture {
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipChain) {
			w = width;
			h = height;
		}

		// Copies from the active render target: the stand-in draws nothing, so the pixels stay blank.
		public void ReadPixels(Rect source, int destX, int destY) { }
	}

	public class RenderTexture : Texture {
		public RenderTexture(int width, int height, int depth) { w = width; h = height; }
		public static RenderTexture active { get; set; }
	}

	public sealed class Shader : Object {
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object {
		public Material(Shader shader) { }
		public void SetTexture(string name, Texture value) { }
	}

	public static class Graphics {
		// Draws nothing: the destination keeps its size and stays blank.
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	public sealed class Camera : Behaviour {
		public int cullingMask { get; set; } = -1;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture { get; set; }
		// Renders nothing visible.
		public void Render() { }
	}

	public sealed class Sprite : Object {
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) {
			return new Sprite { name = texture != null ? texture.name : "" };
		}
	}

	public class Renderer : Component {
		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
	}

	public sealed class SpriteRenderer : Renderer {
		public Color color { get; set; } = Color.white;
	}
}
