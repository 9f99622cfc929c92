// Stand-in for the Unity engine: rendering (cameras, renderers, materials, textures, meshes, lights); nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>How a texture repeats.</summary>
	public enum TextureWrapMode
	{
		/// <summary>Tiles.</summary>
		Repeat,
		/// <summary>Clamps to the edge.</summary>
		Clamp
	}

	/// <summary>Pixel formats of textures.</summary>
	public enum TextureFormat
	{
		/// <summary>Alpha only.</summary>
		Alpha8 = 1,
		/// <summary>8 bits per channel RGB.</summary>
		RGB24 = 3,
		/// <summary>8 bits per channel RGBA.</summary>
		RGBA32 = 4
	}

	/// <summary>How GUI.DrawTexture fits a texture.</summary>
	public enum ScaleMode
	{
		/// <summary>Stretches to fill.</summary>
		StretchToFill,
		/// <summary>Fills and crops.</summary>
		ScaleAndCrop,
		/// <summary>Fits inside.</summary>
		ScaleToFit
	}

	/// <summary>A shader (none are compiled here).</summary>
	public class Shader : Object
	{
		/// <summary>A shader with the name.</summary>
		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}

		/// <summary>Does nothing.</summary>
		public static void WarmupAllShaders()
		{
		}
	}

	/// <summary>Base of textures.</summary>
	public class Texture : Object
	{
		/// <summary>Width in pixels.</summary>
		public virtual int width { get; set; }

		/// <summary>Height in pixels.</summary>
		public virtual int height { get; set; }

		/// <summary>How the texture repeats.</summary>
		public TextureWrapMode wrapMode { get; set; }
	}

	/// <summary>A 2D texture; its pixels are kept but never drawn.</summary>
	public class Texture2D : Texture
	{
		private Color[] _pixels;

		/// <summary>A blank texture.</summary>
		public Texture2D() : this(0, 0)
		{
		}

		/// <summary>A blank texture of the size.</summary>
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			_pixels = new Color[width * height];
		}

		/// <summary>A blank texture of the size and format.</summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
		{
		}

		/// <summary>Copies pixels from the screen, which is blank here.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		/// <summary>Does nothing (no GPU).</summary>
		public void Apply()
		{
		}

		/// <summary>An empty PNG image of the texture's size (a valid header only).</summary>
		public byte[] EncodeToPNG()
		{
			return new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
		}
	}

	/// <summary>A material: colour, texture and shader.</summary>
	public class Material : Object
	{
		private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();

		/// <summary>A blank material.</summary>
		public Material()
		{
		}

		/// <summary>A material with the shader.</summary>
		public Material(Shader shader)
		{
			this.shader = shader;
		}

		/// <summary>A copy of the material.</summary>
		public Material(Material source)
		{
			shader = source.shader;
			mainTexture = source.mainTexture;
			mainTextureScale = source.mainTextureScale;
			mainTextureOffset = source.mainTextureOffset;
			foreach (KeyValuePair<string, Color> pair in source._colors)
			{
				_colors[pair.Key] = pair.Value;
			}
		}

		/// <summary>The main colour.</summary>
		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		/// <summary>The shader.</summary>
		public Shader shader { get; set; }

		/// <summary>The main texture.</summary>
		public Texture mainTexture { get; set; }

		/// <summary>Tiling of the main texture.</summary>
		public Vector2 mainTextureScale { get; set; } = Vector2.one;

		/// <summary>Offset of the main texture.</summary>
		public Vector2 mainTextureOffset { get; set; }

		/// <summary>Sets a colour property.</summary>
		public void SetColor(string propertyName, Color color)
		{
			_colors[propertyName] = color;
		}

		/// <summary>Sets a vector property (nothing is drawn, so nothing reads it back).</summary>
		public void SetVector(string propertyName, Vector4 vector)
		{
		}

		/// <summary>Sets a texture property; "_MainTex" is the main texture.</summary>
		public void SetTexture(string propertyName, Texture texture)
		{
			if (propertyName == "_MainTex")
			{
				mainTexture = texture;
			}
		}

		/// <summary>A colour property (white when never set).</summary>
		public Color GetColor(string propertyName)
		{
			return _colors.TryGetValue(propertyName, out Color c) ? c : Color.white;
		}
	}

	/// <summary>A font.</summary>
	public class Font : Object
	{
	}

	/// <summary>Mesh data: vertices, triangles, normals, uv and colours.</summary>
	public class Mesh : Object
	{
		/// <summary>Vertex positions.</summary>
		public Vector3[] vertices { get; set; } = new Vector3[0];

		/// <summary>Vertex indices, three per triangle.</summary>
		public int[] triangles { get; set; } = new int[0];

		/// <summary>Vertex normals.</summary>
		public Vector3[] normals { get; set; } = new Vector3[0];

		/// <summary>Texture coordinates.</summary>
		public Vector2[] uv { get; set; } = new Vector2[0];

		/// <summary>Vertex colours.</summary>
		public Color[] colors { get; set; } = new Color[0];

		/// <summary>Vertex colours as bytes.</summary>
		public Color32[] colors32
		{
			get { return colors.Select(c => (Color32)c).ToArray(); }
			set { colors = value.Select(c => (Color)c).ToArray(); }
		}

		/// <summary>Does nothing.</summary>
		public void Optimize()
		{
		}
	}

	/// <summary>Gives a mesh to the renderer.</summary>
	public class MeshFilter : Component
	{
		/// <summary>The mesh.</summary>
		public Mesh mesh { get; set; } = new Mesh();

		/// <summary>The shared mesh.</summary>
		public Mesh sharedMesh
		{
			get { return mesh; }
			set { mesh = value; }
		}
	}

	/// <summary>Base of renderers: materials, enabled, visible.</summary>
	public class Renderer : Component
	{
		[SerializeField]
		private Material[] _materials = { new Material() };

		/// <summary>Whether it draws.</summary>
		public bool enabled { get; set; } = true;

		/// <summary>Always false: nothing is on screen.</summary>
		public bool isVisible
		{
			get { return false; }
		}

		/// <summary>The first material.</summary>
		public Material material
		{
			get { return _materials.Length > 0 ? _materials[0] : null; }
			set { _materials = new[] { value }; }
		}

		/// <summary>The first shared material.</summary>
		public Material sharedMaterial
		{
			get { return material; }
			set { material = value; }
		}

		/// <summary>The materials.</summary>
		public Material[] materials
		{
			get { return _materials; }
			set { _materials = value; }
		}

		/// <summary>The shared materials.</summary>
		public Material[] sharedMaterials
		{
			get { return _materials; }
			set { _materials = value; }
		}

		/// <summary>The box around what it draws.</summary>
		public Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}
	}

	/// <summary>Draws a mesh.</summary>
	public class MeshRenderer : Renderer
	{
	}

	/// <summary>Draws a skinned mesh.</summary>
	public class SkinnedMeshRenderer : Renderer
	{
	}

	/// <summary>Draws a line through points.</summary>
	public class LineRenderer : Renderer
	{
		private Vector3[] _positions = new Vector3[0];

		/// <summary>Sets the number of points.</summary>
		public void SetVertexCount(int count)
		{
			Array.Resize(ref _positions, count);
		}

		/// <summary>Sets a point.</summary>
		public void SetPosition(int index, Vector3 position)
		{
			_positions[index] = position;
		}

		/// <summary>Sets the colours at the ends.</summary>
		public void SetColors(Color start, Color end)
		{
		}

		/// <summary>Sets the widths at the ends.</summary>
		public void SetWidth(float start, float end)
		{
		}
	}

	/// <summary>Draws a trail behind a moving object.</summary>
	public class TrailRenderer : Renderer
	{
	}

	/// <summary>A camera; it renders nothing, but converts points between screen and world.</summary>
	public class Camera : Behaviour
	{
		/// <summary>The enabled cameras of the scene.</summary>
		public static Camera[] allCameras
		{
			get { return Scene.FindObjects(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).ToArray(); }
		}

		/// <summary>The first enabled camera tagged MainCamera, or null.</summary>
		public static Camera main
		{
			get { return allCameras.FirstOrDefault(c => c.tag == "MainCamera"); }
		}

		/// <summary>Vertical field of view in degrees.</summary>
		public float fieldOfView { get; set; } = 60f;

		/// <summary>Drawing order.</summary>
		public float depth { get; set; }

		/// <summary>Near clip distance.</summary>
		public float nearClipPlane { get; set; } = 0.3f;

		/// <summary>Far clip distance.</summary>
		public float farClipPlane { get; set; } = 1000f;

		/// <summary>Whether the projection is orthographic.</summary>
		public bool orthographic { get; set; }

		/// <summary>Half the view height for orthographic projection.</summary>
		public float orthographicSize { get; set; } = 5f;

		/// <summary>Viewport part of the screen (0..1).</summary>
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		/// <summary>Width over height of the view.</summary>
		public float aspect
		{
			get { return Screen.width * rect.width / (Screen.height * rect.height); }
		}

		private float PixelWidth { get { return Screen.width * rect.width; } }

		private float PixelHeight { get { return Screen.height * rect.height; } }

		/// <summary>World point to viewport (0..1, z = distance along the view).</summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			if (orthographic)
			{
				return new Vector3(0.5f + local.x / (2f * orthographicSize * aspect), 0.5f + local.y / (2f * orthographicSize), local.z);
			}
			float halfHeight = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * local.z;
			if (halfHeight == 0f)
			{
				return new Vector3(0.5f, 0.5f, local.z);
			}
			return new Vector3(0.5f + local.x / (2f * halfHeight * aspect), 0.5f + local.y / (2f * halfHeight), local.z);
		}

		/// <summary>World point to screen pixels (z = distance along the view).</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * PixelWidth, v.y * PixelHeight, v.z);
		}

		/// <summary>Viewport point (z = distance) to world.</summary>
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfHeight = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * position.z;
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * halfHeight * aspect, (position.y - 0.5f) * 2f * halfHeight, position.z);
			return transform.position + transform.rotation * local;
		}

		/// <summary>Screen pixels (z = distance) to world.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3(position.x / PixelWidth, position.y / PixelHeight, position.z));
		}

		/// <summary>The ray from the camera through the screen point.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, 1f));
			Vector3 origin = orthographic ? ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)) : transform.position;
			return new Ray(origin, orthographic ? transform.forward : far - origin);
		}
	}

	/// <summary>A light (nothing is lit).</summary>
	public class Light : Behaviour
	{
	}

	/// <summary>A projector (nothing is projected).</summary>
	public class Projector : Behaviour
	{
	}

	/// <summary>The light maps of a level.</summary>
	public class LightmapData
	{
		/// <summary>Far light map.</summary>
		public Texture2D lightmapFar { get; set; }

		/// <summary>Near light map.</summary>
		public Texture2D lightmapNear { get; set; }
	}

	/// <summary>The light maps in use.</summary>
	public static class LightmapSettings
	{
		/// <summary>The light maps.</summary>
		public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
	}

	/// <summary>Scene-wide render settings.</summary>
	public static class RenderSettings
	{
		/// <summary>The sky material.</summary>
		public static Material skybox { get; set; }
	}

	/// <summary>Immediate-mode GUI (draws nothing).</summary>
	public static class GUI
	{
		/// <summary>Draws nothing.</summary>
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
		{
		}
	}

	/// <summary>Editor gizmos (draw nothing).</summary>
	public static class Gizmos
	{
		/// <summary>Colour of the next gizmo.</summary>
		public static Color color { get; set; }

		/// <summary>Matrix of the next gizmo.</summary>
		public static Matrix4x4 matrix { get; set; }

		/// <summary>Draws nothing.</summary>
		public static void DrawWireSphere(Vector3 center, float radius)
		{
		}
	}

	/// <summary>A screen resolution.</summary>
	public struct Resolution
	{
		/// <summary>Width in pixels.</summary>
		public int width { get; set; }

		/// <summary>Height in pixels.</summary>
		public int height { get; set; }

		/// <summary>Refresh rate in Hz.</summary>
		public int refreshRate { get; set; }
	}

	/// <summary>The screen: a fixed 1280x720.</summary>
	public static class Screen
	{
		/// <summary>1280.</summary>
		public static int width
		{
			get { return 1280; }
		}

		/// <summary>720.</summary>
		public static int height
		{
			get { return 720; }
		}

		/// <summary>1280x720 at 60 Hz.</summary>
		public static Resolution currentResolution
		{
			get { return new Resolution { width = width, height = height, refreshRate = 60 }; }
		}

		/// <summary>When the screen may dim (kept, no effect).</summary>
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	/// <summary>Values of Screen.sleepTimeout.</summary>
	public static class SleepTimeout
	{
		/// <summary>Never dim.</summary>
		public const int NeverSleep = -1;

		/// <summary>The system's setting.</summary>
		public const int SystemSetting = -2;
	}

	/// <summary>The device.</summary>
	public static class SystemInfo
	{
		/// <summary>A fixed name for the missing GPU.</summary>
		public static string graphicsDeviceVersion
		{
			get { return "OpenGL ES 3.0 (stand-in)"; }
		}
	}
}
