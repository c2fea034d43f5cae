using UnityEngine;

/// <summary>
/// A textured quad sized from its texture, placed by its hot spot (the pivot, in pixels from the
/// quad's lower left corner). It can hold several frames and play them, play a video texture, and
/// takes the mouse through a mesh collider on its quad unless that is omitted.
/// </summary>
public class Sprite : GameElement
{
	[SerializeField]
	protected Texture m_texture;
	[SerializeField]
	protected Shader m_shader;
	[SerializeField]
	protected float m_width;
	[SerializeField]
	protected float m_height;
	[SerializeField]
	protected Vector2 m_hotSpot;
	[SerializeField]
	protected int m_framesCount = 1;
	[SerializeField]
	protected float m_fps = 25;
	[SerializeField]
	protected int m_frame;
	[SerializeField]
	protected bool m_hitTestBoundsOnly;
	[SerializeField]
	protected bool m_omitColliderAutoCreation;

	private FrameChanger m_animation;

	public static Sprite Create(string name, Shader shader, Texture texture)
	{
		GameObject go = new GameObject(name);
		Sprite sprite = go.AddComponent<Sprite>();
		sprite.Init(shader, texture);
		return sprite;
	}

	public override void Awake()
	{
		base.Awake();
		// A sprite set up by its scene is built from what the scene gave it.
		if (GetComponent<MeshFilter>() == null && (m_texture != null || m_width > 0))
		{
			Resize();
		}
	}

	/// <summary>
	/// Takes the texture, and the size from it unless a size has been set, and builds the quad.
	/// </summary>
	public void Init(Shader shader, Texture texture)
	{
		m_shader = shader;
		m_texture = texture;
		if (texture != null && m_width <= 0 && m_height <= 0)
		{
			m_width = texture.width;
			m_height = texture.height;
		}
		Resize();
	}

	/// <summary>
	/// Rebuilds the quad, its material and its collider after the size or the hot spot changed.
	/// </summary>
	public void Resize()
	{
		MeshFilter filter = GetComponent<MeshFilter>();
		if (filter == null)
		{
			filter = gameObject.AddComponent<MeshFilter>();
		}
		if (filter.sharedMesh == null)
		{
			filter.sharedMesh = new Mesh();
		}
		Vector3 lo = new Vector3(-m_hotSpot.x, -m_hotSpot.y, 0);
		Vector3 hi = new Vector3(m_width - m_hotSpot.x, m_height - m_hotSpot.y, 0);
		Mesh mesh = filter.sharedMesh;
		mesh.vertices = new Vector3[] { lo, new Vector3(hi.x, lo.y, 0), hi, new Vector3(lo.x, hi.y, 0) };
		mesh.uv = new Vector2[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) };
		mesh.triangles = new int[] { 0, 2, 1, 0, 3, 2 };

		Renderer r = renderer;
		if (r == null)
		{
			r = gameObject.AddComponent<MeshRenderer>();
			r.castShadows = false;
			r.receiveShadows = false;
		}
		if (r.sharedMaterial == null)
		{
			r.sharedMaterial = new Material(m_shader != null ? m_shader : ShaderHelper.Find("Sprites/Normal"));
		}
		r.sharedMaterial.mainTexture = m_texture;
		ShowFrame();

		// The collider is the quad itself, so it follows later resizes.
		if (!m_omitColliderAutoCreation && GetComponent<Collider>() == null)
		{
			gameObject.AddComponent<MeshCollider>().sharedMesh = mesh;
		}
	}

	/// <summary>
	/// A new sprite like this one, beside it under the same parent; its children are not copied.
	/// </summary>
	public Sprite Clone()
	{
		GameObject go = new GameObject(name);
		go.transform.parent = transform.parent;
		go.transform.localPosition = transform.localPosition;
		go.transform.localRotation = transform.localRotation;
		go.transform.localScale = transform.localScale;
		Sprite clone = (Sprite)go.AddComponent(GetType());
		clone.m_width = m_width;
		clone.m_height = m_height;
		clone.m_hotSpot = m_hotSpot;
		clone.m_framesCount = m_framesCount;
		clone.m_fps = m_fps;
		clone.m_frame = m_frame;
		clone.m_hitTestBoundsOnly = m_hitTestBoundsOnly;
		clone.m_omitColliderAutoCreation = m_omitColliderAutoCreation;
		clone.Init(m_shader, m_texture);
		clone.color = color;
		clone.opacity = opacity;
		clone.visible = visible;
		return clone;
	}

	public override GameElement CloneElement()
	{
		return Clone();
	}

	/// <summary>
	/// Whether the texture is solid enough at the texture coordinate; a sprite without a texture is
	/// solid everywhere.
	/// </summary>
	public bool AlphaTest(Vector2 uv, float alphaFactor)
	{
		if (m_texture == null)
		{
			return true;
		}
		return m_texture.GetPixelBilinear(uv.x, uv.y).a >= alphaFactor;
	}

	/// <summary>
	/// The mouse hits the sprite where its texture is solid, or anywhere in its bounds when
	/// hitTestBoundsOnly.
	/// </summary>
	public override bool HitTest(RaycastHit hit)
	{
		return m_hitTestBoundsOnly || AlphaTest(hit.textureCoord, 0.5f);
	}

	#region Frames

	public int frame
	{
		get { return m_frame; }
		set
		{
			m_frame = Mathf.Clamp(value, 0, Mathf.Max(m_framesCount - 1, 0));
			ShowFrame();
		}
	}

	/// <summary>
	/// Frames lie side by side across the texture.
	/// </summary>
	private void ShowFrame()
	{
		Renderer r = renderer;
		if (r != null && r.sharedMaterial != null && m_framesCount > 1)
		{
			r.sharedMaterial.mainTextureScale = new Vector2(1f / m_framesCount, 1);
			r.sharedMaterial.mainTextureOffset = new Vector2((float)m_frame / m_framesCount, 0);
		}
	}

	public ChangeKey<int> PlayAnimation(ChangeType type)
	{
		return PlayAnimation(type, 0, m_framesCount - 1);
	}

	/// <summary>
	/// Plays the frames from one to the other at the sprite's frame rate.
	/// </summary>
	public ChangeKey<int> PlayAnimation(ChangeType type, int from, int to)
	{
		StopAnimation();
		m_animation = gameObject.AddComponent<FrameChanger>();
		return m_animation.Change(from, to, 0, (Mathf.Abs(to - from) + 1) / m_fps, type);
	}

	public void StopAnimation()
	{
		if (m_animation != null)
		{
			Object.Destroy(m_animation);
			m_animation = null;
		}
	}

	#endregion

	#region Video

	public void PlayVideo(bool loop = false)
	{
		MovieTexture movie = m_texture as MovieTexture;
		if (movie != null)
		{
			movie.loop = loop;
			movie.Play();
		}
	}

	public void PauseVideo()
	{
		MovieTexture movie = m_texture as MovieTexture;
		if (movie != null)
		{
			movie.Pause();
		}
	}

	public void StopVideo()
	{
		MovieTexture movie = m_texture as MovieTexture;
		if (movie != null)
		{
			movie.Stop();
		}
	}

	#endregion

	public Texture texture
	{
		get { return m_texture; }
		set
		{
			m_texture = value;
			if (renderer != null && renderer.sharedMaterial != null)
			{
				renderer.sharedMaterial.mainTexture = value;
			}
		}
	}

	public Color color
	{
		get { return renderer != null ? renderer.sharedMaterial.color : Color.white; }
		set { renderer.sharedMaterial.color = value; }
	}

	public float width
	{
		get { return m_width; }
		set { m_width = value; }
	}

	public float height
	{
		get { return m_height; }
		set { m_height = value; }
	}

	public Vector2 hotSpot
	{
		get { return m_hotSpot; }
		set { m_hotSpot = value; }
	}

	public bool hitTestBoundsOnly
	{
		get { return m_hitTestBoundsOnly; }
		set { m_hitTestBoundsOnly = value; }
	}

	public bool omitColliderAutoCreation
	{
		get { return m_omitColliderAutoCreation; }
		set { m_omitColliderAutoCreation = value; }
	}
}
