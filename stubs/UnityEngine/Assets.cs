// Stand-in for the Unity engine: assets as plain objects (ScriptableObject, TextAsset, Sprite, textures, Material,
// Shader, Mesh, AudioClip, Font, animation assets). They hold values only; nothing is rendered or played.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.SendCreated();
			return so;
		}

		public static ScriptableObject CreateInstance(string className)
		{
			Type type = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(a => a.GetExportedTypes())
				.FirstOrDefault(t => t.Name == className && typeof(ScriptableObject).IsAssignableFrom(t) && !t.IsAbstract);
			return type == null ? null : CreateInstance(type);
		}

		internal void SendCreated()
		{
			Messages.Send(this, "Awake");
			Messages.Send(this, "OnEnable");
		}

		internal override void DestroyNow()
		{
			if (isDestroyed) return;
			Messages.Send(this, "OnDisable");
			Messages.Send(this, "OnDestroy");
			isDestroyed = true;
		}
	}

	public class TextAsset : Object
	{
		private readonly byte[] data;

		public TextAsset() : this("") { }

		public TextAsset(string text) => data = Encoding.UTF8.GetBytes(text ?? "");

		internal TextAsset(byte[] bytes) => data = bytes;

		public string text => Encoding.UTF8.GetString(data).TrimStart('\uFEFF');

		public byte[] bytes => data;

		public long dataSize => data.Length;

		public override string ToString() => text;
	}

	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	// No pixels are kept: headless there is nothing to read back or encode.
	public sealed class Texture2D : Texture
	{
		internal Texture2D() { }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		/// <summary>
		/// The format and mipChain arguments are ignored in this stub; Unity allocates the texture
		/// in that format, with or without mipmaps.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width;
			this.height = height;
		}

		public void Apply() { }

		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { }

		public byte[] EncodeToPNG() => Array.Empty<byte>();

		// Takes the size of a PNG or JPEG image (from its header; no pixels are kept); anything else is not loaded.
		public bool LoadImage(byte[] data)
		{
			if (!ImageSize(data ?? Array.Empty<byte>(), out int w, out int h)) return false;
			(width, height) = (w, h);
			return true;
		}

		private static bool ImageSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			int Read16(int i) => d[i] << 8 | d[i + 1];
			if (d.Length >= 24 && d.AsSpan(0, 8).SequenceEqual(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }) && Encoding.ASCII.GetString(d, 12, 4) == "IHDR")
			{
				(w, h) = (Read16(16) << 16 | Read16(18), Read16(20) << 16 | Read16(22));
				return w > 0 && h > 0;
			}

			if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return false;
			// JPEG: the segments up to the frame header (SOF0-SOF15 but DHT, JPG and DAC), which holds the size.
			for (int i = 2; i + 3 < d.Length;)
			{
				if (d[i] != 0xFF) return false;
				byte marker = d[i + 1];
				if (marker == 0xFF) { i++; continue; }
				if (marker is 0x01 or >= 0xD0 and <= 0xD7) { i += 2; continue; }
				if (marker is >= 0xC0 and <= 0xCF and not (0xC4 or 0xC8 or 0xCC))
				{
					if (i + 8 >= d.Length) return false;
					(h, w) = (Read16(i + 5), Read16(i + 7));
					return w > 0 && h > 0;
				}

				if (marker is 0xD9 or 0xDA) return false;
				i += 2 + Read16(i + 2);
			}

			return false;
		}
	}

	public class RenderTexture : Texture
	{
		internal RenderTexture() { }

		public static RenderTexture active { get; set; }
	}

	public sealed class Sprite : Object
	{
		internal Sprite() { }

		public Texture2D texture { get; private set; }

		public Rect rect { get; private set; }

		public Vector2 pivot { get; private set; }

		/// <summary>
		/// pixelsPerUnit is ignored and not kept in this stub; Unity stores it on the sprite.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
			new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture?.name ?? "" };
	}

	public class Shader : Object
	{
		private static readonly Dictionary<string, int> ids = new();

		internal Shader() { }

		/// <summary>
		/// Any name gives a new Shader in this stub, so the result is never null; Unity returns
		/// null when no shader of that name is found.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };

		public static int PropertyToID(string name)
		{
			lock (ids)
			{
				if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
				return id;
			}
		}
	}

	public class Material : Object
	{
		private readonly Dictionary<int, object> properties = new();

		internal Material() { }

		public Material(Shader shader) => this.shader = shader;

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			properties = new Dictionary<int, object>(source.properties);
		}

		public Shader shader { get; set; }

		public Texture mainTexture
		{
			get => properties.TryGetValue(Shader.PropertyToID("_MainTex"), out object v) ? v as Texture : null;
			set => SetTexture("_MainTex", value);
		}

		public void SetColor(string name, Color value) => properties[Shader.PropertyToID(name)] = value;
		public void SetFloat(string name, float value) => properties[Shader.PropertyToID(name)] = value;
		public void SetFloat(int nameID, float value) => properties[nameID] = value;
		public void SetTexture(string name, Texture value) => properties[Shader.PropertyToID(name)] = value;
		public void SetVector(string name, Vector4 value) => properties[Shader.PropertyToID(name)] = value;
	}

	public sealed class MaterialPropertyBlock { }

	public sealed class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = Array.Empty<Vector3>();
	}

	public sealed class AudioClip : Object
	{
		internal AudioClip() { }
	}

	public sealed class Font : Object { }

	public class RuntimeAnimatorController : Object { }
}
