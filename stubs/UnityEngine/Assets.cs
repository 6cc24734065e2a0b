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

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width;
			this.height = height;
		}

		public void Apply() { }

		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { }

		public byte[] EncodeToPNG() => Array.Empty<byte>();

		public bool LoadImage(byte[] data) => false;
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

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
			new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture?.name ?? "" };
	}

	public class Shader : Object
	{
		private static readonly Dictionary<string, int> ids = new();

		internal Shader() { }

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
