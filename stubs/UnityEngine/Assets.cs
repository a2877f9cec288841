// Stands in for Unity's assets and their components: Resources (text assets from Engine.ResourcesPath, blank white
// placeholder textures for art), TextAsset, Texture/Texture2D (pixels kept; LoadImage reads a PNG/JPEG size),
// RenderTexture, Graphics, Material, Shader, Renderer, Collider, Camera, AudioSource/AudioClip/AudioListener (silent).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		// the game loads text (its sfs-config) without a type
		public static Object Load(string path)
		{
			foreach (string ext in new[] { ".xml", ".txt" })
			{
				string file = Path.Combine(Engine.ResourcesPath, path + ext);
				if (File.Exists(file))
					return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
			}
			return null;
		}

		// and art with its type: textures are blank placeholders, and there are no prefabs
		public static Object Load(string path, Type type)
		{
			return type == typeof(Texture2D) ? new Texture2D(2, 2) { name = Path.GetFileName(path) } : null;
		}

		/// <summary>
		/// Does nothing here; Unity frees assets that nothing references any more.
		/// </summary>
		public static void UnloadUnusedAssets()
		{
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] _bytes;

		internal TextAsset(byte[] bytes)
		{
			_bytes = bytes;
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(_bytes); }
		}
	}

	public enum TextureFormat
	{
		ARGB32 = 5
	}

	public enum RenderTextureFormat
	{
		Default = 7
	}

	public class Texture : Object
	{
		internal int _width;
		internal int _height;
		internal Color32[] _pixels;

		public int width
		{
			get { return _width; }
		}

		public int height
		{
			get { return _height; }
		}

		internal void Resize(int w, int h, Color32 fill)
		{
			_width = w;
			_height = h;
			_pixels = new Color32[w * h];
			for (int i = 0; i < _pixels.Length; i++)
				_pixels[i] = fill;
		}
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			Resize(width, height, new Color32(255, 255, 255, 255));
		}

		/// <summary>
		/// The format and mipmap arguments are ignored here, unlike Unity; the texture is made as
		/// by the two-argument constructor.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
		{
		}

		public void SetPixels32(Color32[] colors)
		{
			Array.Copy(colors, _pixels, Math.Min(colors.Length, _pixels.Length));
		}

		// the mip map level halves the size at each level (point sampled)
		public Color32[] GetPixels32(int miplevel)
		{
			int w = Math.Max(1, _width >> miplevel), h = Math.Max(1, _height >> miplevel);
			Color32[] result = new Color32[w * h];
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
					result[y * w + x] = _pixels[(y << miplevel) * _width + (x << miplevel)];
			return result;
		}

		/// <summary>
		/// Does nothing here, where Unity uploads the changed pixels to the GPU; in this stub,
		/// SetPixels32 and ReadPixels already write the array that GetPixels32 reads.
		/// </summary>
		public void Apply()
		{
		}

		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
			RenderTexture from = RenderTexture.active;
			// With no active render texture, this returns and leaves the pixels unchanged, whereas
			// Unity reads from the screen.
			if (from is null)
				return;
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
				{
					int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
					if (sx >= 0 && sy >= 0 && sx < from._width && sy < from._height && dx >= 0 && dy >= 0 && dx < _width && dy < _height)
						_pixels[dy * _width + dx] = from._pixels[sy * from._width + sx];
				}
		}

		// reads the picture's size from a PNG or JPEG header; the pixels stay blank
		public bool LoadImage(byte[] data)
		{
			int w, h;
			if (!ImageSize(data, out w, out h))
				return false;
			Resize(w, h, new Color32(255, 255, 255, 255));
			return true;
		}

		static bool ImageSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d == null || d.Length < 24)
				return false;
			if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				w = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19];
				h = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23];
				return w > 0 && h > 0;
			}
			if (d[0] != 0xFF || d[1] != 0xD8)
				return false;
			int i = 2;
			while (i + 9 < d.Length)
			{
				if (d[i] != 0xFF)
				{
					i++;
					continue;
				}
				int marker = d[i + 1];
				int length = d[i + 2] << 8 | d[i + 3];
				if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
				{
					h = d[i + 5] << 8 | d[i + 6];
					w = d[i + 7] << 8 | d[i + 8];
					return w > 0 && h > 0;
				}
				i += 2 + (marker == 0xD8 || marker == 0x01 || marker >= 0xD0 && marker <= 0xD7 ? 0 : length);
			}
			return false;
		}
	}

	public class RenderTexture : Texture
	{
		static RenderTexture _active;

		RenderTexture(int width, int height)
		{
			Resize(width, height, new Color32(0, 0, 0, 0));
		}

		public static RenderTexture active
		{
			get { return _active; }
			set { _active = value; }
		}

		/// <summary>
		/// The depth buffer and format are ignored, and each call makes a new transparent-black
		/// texture, where Unity may reuse one from its pool; ReleaseTemporary does nothing here.
		/// </summary>
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
		{
			return new RenderTexture(width, height);
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
		}
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest)
		{
			for (int y = 0; y < dest._height; y++)
				for (int x = 0; x < dest._width; x++)
					dest._pixels[y * dest._width + x] = source._pixels[y * source._height / dest._height * source._width + x * source._width / dest._width];
		}

		// draws the texture, scaled to the rectangle, over the active render texture (alpha blended)
		public static void DrawTexture(Rect rect, Texture texture)
		{
			RenderTexture dest = RenderTexture.active;
			if (dest is null || texture is null)
				return;
			for (int y = Math.Max(0, (int)rect.y); y < Math.Min(dest._height, (int)rect.yMax); y++)
				for (int x = Math.Max(0, (int)rect.x); x < Math.Min(dest._width, (int)rect.xMax); x++)
				{
					Color src = texture._pixels[(int)((y - rect.y) * texture._height / rect.height) * texture._width + (int)((x - rect.x) * texture._width / rect.width)];
					Color dst = dest._pixels[y * dest._width + x];
					Color mixed = Color.Lerp(dst, src, src.a);
					mixed.a = src.a + dst.a * (1 - src.a);
					dest._pixels[y * dest._width + x] = mixed;
				}
		}
	}

	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

		/// <summary>
		/// The shader is ignored here, unlike Unity, where the material keeps it.
		/// </summary>
		public Material(Shader shader)
		{
		}

		public Texture mainTexture
		{
			get
			{
				Texture t;
				return _textures.TryGetValue("_MainTex", out t) ? t : null;
			}
			set { SetTexture("_MainTex", value); }
		}

		// nothing reads it back
		public Vector2 mainTextureScale
		{
			set { }
		}

		public void SetTexture(string propertyName, Texture texture)
		{
			_textures[propertyName] = texture;
		}

		public void SetFloat(string propertyName, float value)
		{
			_floats[propertyName] = value;
		}
	}

	public class Renderer : Component
	{
		[SerializeField]
		Material _material;

		public Material material
		{
			get { return _material ?? (_material = new Material(Shader.Find("Diffuse"))); }
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	// a perspective camera with Unity's default field of view (60 degrees)
	public class Camera : Behaviour
	{
		/// <summary>
		/// Always false here, whereas in Unity it follows the camera's projection setting.
		/// </summary>
		public bool isOrthoGraphic
		{
			get { return false; }
		}

		// viewport (0..1 on the screen, z the distance ahead of the camera) to world space
		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			float aspect = (float)Screen.width / Screen.height;
			float halfHeight = (float)Math.Tan(Math.PI / 6) * p.z;
			Vector3 local = new Vector3((p.x * 2 - 1) * halfHeight * aspect, (p.y * 2 - 1) * halfHeight, p.z);
			return transform.position + transform.rotation * local;
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public void Play()
		{
		}

		public void PlayOneShot(AudioClip clip)
		{
		}

		public void Stop()
		{
		}
	}

	public static class AudioListener
	{
		// silent: nothing reads it back
		public static float volume
		{
			set { }
		}
	}
}
