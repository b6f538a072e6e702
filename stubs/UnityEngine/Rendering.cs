// Stand-in for UnityEngine's rendering types (the Unity engine is not available here): sizes are kept, pixels are blank.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine {
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object {
		internal int w, h;
		public int width { get { return w; } }
		public int height { get { return h; } }
	}

	public sealed class Texture2D : Texture {
		readonly TextureFormat m_Format;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipChain) {
			w = width;
			h = height;
			m_Format = format;
		}

		public TextureFormat format { get { return m_Format; } }

		// Copies from the active render target: the stand-in draws nothing, so the pixels stay blank.
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }

		// A valid PNG of this size with blank pixels.
		public byte[] EncodeToPNG() {
			bool alpha = m_Format != TextureFormat.RGB24;
			int bpp = alpha ? 4 : 3;
			var raw = new byte[(w * bpp + 1) * h];
			byte[] compressed;
			using (var ms = new MemoryStream()) {
				using (var z = new ZLibStream(ms, CompressionLevel.Optimal, true))
					z.Write(raw, 0, raw.Length);
				compressed = ms.ToArray();
			}
			using (var png = new MemoryStream()) {
				png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
				var ihdr = new byte[13];
				PutInt(ihdr, 0, w);
				PutInt(ihdr, 4, h);
				ihdr[8] = 8;
				ihdr[9] = (byte)(alpha ? 6 : 2);
				Chunk(png, "IHDR", ihdr);
				Chunk(png, "IDAT", compressed);
				Chunk(png, "IEND", new byte[0]);
				return png.ToArray();
			}
		}

		// Takes the size from PNG data (the pixels are not kept).
		public bool LoadImage(byte[] data) {
			if (data == null || data.Length < 24 || data[0] != 137 || data[1] != 80)
				return false;
			w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			return true;
		}

		static void PutInt(byte[] b, int at, int v) {
			b[at] = (byte)(v >> 24);
			b[at + 1] = (byte)(v >> 16);
			b[at + 2] = (byte)(v >> 8);
			b[at + 3] = (byte)v;
		}

		static void Chunk(Stream s, string type, byte[] data) {
			var head = new byte[8];
			PutInt(head, 0, data.Length);
			for (int i = 0; i < 4; i++)
				head[4 + i] = (byte)type[i];
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++) {
				crc ^= i < 8 ? head[i] : data[i - 8];
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			var tail = new byte[4];
			PutInt(tail, 0, (int)~crc);
			s.Write(tail, 0, 4);
		}
	}

	public class RenderTexture : Texture {
		public RenderTexture(int width, int height, int depth) { w = width; h = height; }
		public static RenderTexture active { get; set; }
	}

	public sealed class Shader : Object {
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object {
		readonly System.Collections.Generic.Dictionary<string, Texture> textures = new System.Collections.Generic.Dictionary<string, Texture>();
		public Material(Shader shader) { this.shader = shader; }
		public Shader shader { get; set; }
		public void SetTexture(string name, Texture value) { textures[name] = value; }
		public Texture GetTexture(string name) { return textures.TryGetValue(name, out var t) ? t : null; }
	}

	public static class Graphics {
		// Draws nothing: the destination keeps its size and stays blank.
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	public sealed class Camera : Behaviour {
		[SerializeField] int m_CullingMask = -1;
		[SerializeField] Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
		public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
		public Rect rect { get { return m_Rect; } set { m_Rect = value; } }
		public RenderTexture targetTexture { get; set; }
		// Renders nothing visible.
		public void Render() { }
	}

	public sealed class Sprite : Object {
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) {
			return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
	}

	public class Renderer : Component {
		[SerializeField] bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public int sortingOrder { get; set; }
	}

	public sealed class SpriteRenderer : Renderer {
		[SerializeField] Color m_Color = Color.white;
		public Sprite sprite { get; set; }
		public Color color { get { return m_Color; } set { m_Color = value; } }
	}
}
