// Stand-in for the Unity engine: Resources reading the game's src/Resources folder (prefab descriptions, text), blank art, and the asset types.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text;

		public byte[] bytes
		{
			get { return System.Text.Encoding.UTF8.GetBytes(text); }
		}
	}

	public partial class Texture : Object
	{
		public int width = 1;
		public int height = 1;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader here, unlike Unity, which returns null for a shader it can't
		/// find.
		/// </summary>
		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}
	}

	public partial class Material : Object
	{
		private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

		public Shader shader;
		public Texture mainTexture;
		public Color color = Color.white;
		public Vector2 mainTextureOffset;

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		/// <summary>
		/// Copies only shader, texture and colour, dropping the offset and all SetColor, SetTexture
		/// or SetFloat values, unlike Unity, which copies every property.
		/// </summary>
		public Material(Material source)
		{
			shader = source.shader;
			mainTexture = source.mainTexture;
			color = source.color;
		}

		public void SetColor(string name, Color value) { properties[name] = value; }
		public Color GetColor(string name) { object v; return properties.TryGetValue(name, out v) ? (Color)v : Color.white; }
		public void SetTexture(string name, Texture value) { properties[name] = value; }
		public Texture GetTexture(string name) { object v; return properties.TryGetValue(name, out v) ? (Texture)v : null; }
		public void SetTextureOffset(string name, Vector2 value) { properties[name + "_offset"] = value; }
		public Vector2 GetTextureOffset(string name) { object v; return properties.TryGetValue(name + "_offset", out v) ? (Vector2)v : Vector2.zero; }
		public void SetFloat(string name, float value) { properties[name] = value; }
	}

	public partial class Collider : Component
	{
		public bool enabled = true;
	}

	public partial class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center;
	}

	public partial class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		private Material ownMaterial;

		/// <summary>The renderer's own copy of its shared material, made on first use.</summary>
		public Material material
		{
			get { return ownMaterial ?? (ownMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material((Shader)null)); }
			set { ownMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public partial class Camera : Behaviour
	{
		public float orthographicSize = 1f;

		public static Camera main
		{
			get { return Object.FindObjectOfType<Camera>(); }
		}

		/// <summary>
		/// Returns the point unchanged, as does ScreenToWorldPoint, unlike Unity, which projects
		/// through the camera.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return position;
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return position;
		}
	}

	public class AnimationState
	{
		public float speed = 1f;
	}

	public partial class Animation : Behaviour
	{
		private readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public string playing;

		/// <summary>The state of the clip of that name; the clips are the asset's, so any name has one.</summary>
		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				if (!states.TryGetValue(name, out state))
				{
					states[name] = state = new AnimationState();
				}
				return state;
			}
		}

		public bool Play() { playing = "default"; return true; }
		public bool Play(string name) { playing = name; return true; }
		public void Stop() { playing = null; }
		public void Stop(string name) { playing = null; }
		public bool IsPlaying(string name) { return playing == name; }
	}

	public static partial class Resources
	{
		private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		/// <summary>The folder read as the game's Resources: the setting TANKS_RESOURCES, else Resources beside the program.</summary>
		public static string root = Environment.GetEnvironmentVariable("TANKS_RESOURCES") ?? Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type type)
		{
			Object asset;
			if (loaded.TryGetValue(path, out asset) && asset)
			{
				return Pick(asset, type);
			}
			string file = Path.Combine(root, path);
			if (File.Exists(file + ".prefab"))
			{
				asset = PrefabLoader.Load(path, File.ReadAllLines(file + ".prefab"));
			}
			else if (File.Exists(file + ".txt"))
			{
				asset = new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file + ".txt") };
			}
			else if (typeof(Texture).IsAssignableFrom(type) || path.StartsWith("Textures/") || path.Contains("/Textures/"))
			{
				asset = new Texture2D(1, 1) { name = Path.GetFileName(path) };
			}
			else
			{
				return null;
			}
			loaded[path] = asset;
			return Pick(asset, type);
		}

		private static Object Pick(Object asset, Type type)
		{
			if (type.IsInstanceOfType(asset))
			{
				return asset;
			}
			GameObject go = asset as GameObject;
			return go != null && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}
	}
}
