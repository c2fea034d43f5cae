// Stand-in for the engine, which is not to be had: renderers, materials, textures, meshes, text and cameras.
// Nothing is drawn; each keeps the values it is given, and bounds are sized from the mesh or the text.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		UpperRight = 2,
		MiddleLeft = 3,
		MiddleCenter = 4,
		MiddleRight = 5,
		LowerLeft = 6,
		LowerCenter = 7,
		LowerRight = 8
	}

	public enum TextAlignment
	{
		Left = 0,
		Center = 1,
		Right = 2
	}

	public enum CameraClearFlags
	{
		Skybox = 1,
		Color = 2,
		Depth = 3,
		Nothing = 4
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

		public static Shader Find(string name)
		{
			Shader shader;
			// Any name gives a shader here, made and kept on first request; Unity's Shader.Find
			// gives null for a name it cannot find.
			if (!s_shaders.TryGetValue(name, out shader))
			{
				shader = new Shader();
				shader.name = name;
				s_shaders[name] = shader;
			}
			return shader;
		}
	}

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }

		/// <summary>
		/// The alpha of each pixel, row by row from the bottom, when the file gave it.
		/// </summary>
		internal byte[] alpha;

		/// <summary>
		/// White, with the alpha of the nearest pixel: no blend of four pixels is made. A texture read
		/// without pixels is opaque.
		/// </summary>
		public Color GetPixelBilinear(float u, float v)
		{
			if (alpha == null || width <= 0 || height <= 0)
				return Color.white;
			int x = Mathf.Clamp((int)(u * width), 0, width - 1);
			int y = Mathf.Clamp((int)(v * height), 0, height - 1);
			return new Color(1, 1, 1, alpha[y * width + x] / 255f);
		}
	}

	public class Texture2D : Texture
	{
		public Texture2D()
		{
		}

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
		}

		public int depth { get; set; }
	}

	/// <summary>
	/// A video: nothing is shown, it only lets its time pass while it plays, up to its duration.
	/// </summary>
	public class MovieTexture : Texture
	{
		public float duration { get; set; }
		public bool loop { get; set; }
		public bool isPlaying { get { return m_playback.playing; } }
		public float time { get { return m_playback.time; } }

		readonly Playback m_playback = new Playback();

		public void Play()
		{
			m_playback.Play(duration);
			EngineHost.Track(this);
		}

		public void Pause()
		{
			m_playback.playing = false;
		}

		public void Stop()
		{
			m_playback.Stop();
		}

		internal void Advance(float dt)
		{
			m_playback.Advance(dt, duration, loop, false);
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
		readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();

		public Material(Shader shader)
		{
			this.shader = shader;
			color = Color.white;
			mainTextureScale = Vector2.one;
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
			mainTextureScale = source.mainTextureScale;
			m_floats = new Dictionary<string, float>(source.m_floats);
			m_colors = new Dictionary<string, Color>(source.m_colors);
		}

		internal Material() : this((Shader)null)
		{
		}

		public Shader shader { get; set; }
		public Color color { get; set; }
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureOffset { get; set; }
		public Vector2 mainTextureScale { get; set; }

		public void SetColor(string property, Color value)
		{
			if (property == "_Color")
				color = value;
			else
				m_colors[property] = value;
		}

		public Color GetColor(string property)
		{
			Color c;
			return property == "_Color" ? color : m_colors.TryGetValue(property, out c) ? c : Color.white;
		}

		public void SetFloat(string property, float value)
		{
			m_floats[property] = value;
		}

		public float GetFloat(string property)
		{
			float f;
			return m_floats.TryGetValue(property, out f) ? f : 0;
		}

		public bool SetPass(int pass)
		{
			// Nothing is set up and true always comes back; in Unity this prepares the pass for
			// drawing.
			return true;
		}
	}

	public class Font : Object
	{
		public Font()
		{
			material = new Material(Shader.Find("GUI/Text Shader"));
		}

		public Material material { get; set; }
	}

	public class Mesh : Object
	{
		Vector3[] m_vertices = new Vector3[0];

		public Vector3[] vertices
		{
			get { return (Vector3[])m_vertices.Clone(); }
			set { m_vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
		}

		public Vector2[] uv { get; set; }
		public int[] triangles { get; set; }
		public Color[] colors { get; set; }

		internal Vector3[] rawVertices { get { return m_vertices; } }

		public Bounds bounds
		{
			get
			{
				if (m_vertices.Length == 0)
					return new Bounds();
				Bounds b = new Bounds(m_vertices[0], Vector3.zero);
				foreach (Vector3 v in m_vertices)
					b.Encapsulate(v);
				return b;
			}
		}

		public void Clear()
		{
			m_vertices = new Vector3[0];
			uv = null;
			triangles = null;
			colors = null;
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }

		public Mesh mesh
		{
			// The getter gives the shared mesh itself; Unity's MeshFilter.mesh makes and keeps a
			// copy on first use, so edits here reach every filter sharing the mesh.
			get { return sharedMesh; }
			set { sharedMesh = value; }
		}
	}

	public class Renderer : Component
	{
		Material m_material;
		bool m_instanced;

		public bool enabled { get; set; } = true;
		public bool castShadows { get; set; }
		public bool receiveShadows { get; set; }

		public Material sharedMaterial
		{
			get { return m_material; }
			set
			{
				m_material = value;
				m_instanced = false;
			}
		}

		/// <summary>
		/// The renderer's own copy of its material, made on first use.
		/// </summary>
		public Material material
		{
			get
			{
				if (!m_instanced)
				{
					m_material = m_material != null ? new Material(m_material) : new Material((Shader)null);
					m_instanced = true;
				}
				return m_material;
			}
			set
			{
				m_material = value;
				m_instanced = true;
			}
		}

		public Bounds bounds
		{
			get
			{
				TextMesh text = GetComponent<TextMesh>();
				if (text != null)
					return text.WorldBounds();
				MeshFilter filter = GetComponent<MeshFilter>();
				if (filter != null && filter.sharedMesh != null)
					return Geometry.WorldBounds(transform, filter.sharedMesh.bounds);
				return new Bounds(transform.position, Vector3.zero);
			}
		}

		public bool isVisible
		{
			// Here visible means enabled on an active object; in Unity it means some camera sees
			// the renderer.
			get { return enabled && gameObject.active; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	/// <summary>
	/// Text kept as given; its size is estimated from the character size, font size and line spacing, as
	/// the engine would lay it out.
	/// </summary>
	public class TextMesh : Component
	{
		public string text { get; set; } = string.Empty;
		public Font font { get; set; }
		public TextAnchor anchor { get; set; }
		public TextAlignment alignment { get; set; }
		public float characterSize { get; set; } = 1;
		public float lineSpacing { get; set; } = 1;
		public int fontSize { get; set; }
		public Color color { get; set; } = Color.white;

		internal Bounds WorldBounds()
		{
			return Geometry.WorldBounds(transform, LocalBounds());
		}

		internal Bounds LocalBounds()
		{
			string[] lines = (text ?? string.Empty).Split('\n');
			float unit = (fontSize > 0 ? fontSize : 16) * characterSize / 10f;
			float width = 0;
			foreach (string line in lines)
				width = Math.Max(width, line.Length * unit * 0.5f);
			float height = lines.Length * unit * lineSpacing;
			int column = (int)anchor % 3;
			int row = (int)anchor / 3;
			float left = column == 0 ? 0 : column == 1 ? -width / 2 : -width;
			float top = row == 0 ? 0 : row == 1 ? height / 2 : height;
			Bounds local = new Bounds();
			local.SetMinMax(new Vector3(left, top - height, 0), new Vector3(left + width, top, 0));
			return local;
		}
	}

	public class Camera : Behaviour
	{
		public CameraClearFlags clearFlags { get; set; }
		public int cullingMask { get; set; } = -1;
		public float depth { get; set; }
		public float near { get; set; } = 0.3f;
		public float far { get; set; } = 1000;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5;
		public RenderTexture targetTexture { get; set; }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}
	}

	public static class Graphics
	{
		public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix, int materialIndex)
		{
		}
	}

	public struct Keyframe
	{
		public float time;
		public float value;

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
		}
	}

	/// <summary>
	/// A curve through its keys, straight between them and flat beyond the ends.
	/// </summary>
	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys ?? new Keyframe[0];
		}

		public float Evaluate(float time)
		{
			if (keys == null || keys.Length == 0)
				return 0;
			if (time <= keys[0].time)
				return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
			{
				if (time <= keys[i].time)
				{
					Keyframe a = keys[i - 1], b = keys[i];
					float span = b.time - a.time;
					return span <= 0 ? b.value : a.value + (b.value - a.value) * (time - a.time) / span;
				}
			}
			return keys[keys.Length - 1].value;
		}
	}

	internal static class Geometry
	{
		/// <summary>
		/// The world box around a local box, through the transform's full pose.
		/// </summary>
		internal static Bounds WorldBounds(Transform t, Bounds local)
		{
			Matrix4x4 m = t.localToWorldMatrix;
			Vector3 lo = local.min, hi = local.max;
			Bounds result = new Bounds(m.MultiplyPoint3x4(lo), Vector3.zero);
			for (int i = 1; i < 8; i++)
				result.Encapsulate(m.MultiplyPoint3x4(new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z)));
			return result;
		}
	}
}
