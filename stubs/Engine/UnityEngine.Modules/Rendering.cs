// Stand-in for Unity's Shader, Material, Sprite, Renderer and SpriteRenderer (engine not available here): nothing is
// drawn; they keep what is set on them, and a sprite renderer's bounds follow its sprite and transform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

		/// <summary>Geometry, as no shader source says otherwise.</summary>
		internal int renderQueue = 2000;

		Shader() { }

		/// <summary>There are no shader sources here, so any name is found: a shader is its name, the same object for the same name.</summary>
		public static Shader Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			if (!s_shaders.TryGetValue(name, out Shader shader) || !shader)
			{
				shader = new Shader { name = name };
				s_shaders[name] = shader;
			}
			return shader;
		}
	}

	public class Material : Object
	{
		Shader _shader;
		int _renderQueue = -1;

		public Texture mainTexture { get; set; }

		public Shader shader { get { return _shader; } set { _shader = value; } }

		/// <summary>The shader's queue until one is set.</summary>
		public int renderQueue
		{
			get { return _renderQueue >= 0 ? _renderQueue : _shader ? _shader.renderQueue : 2000; }
			set { _renderQueue = value; }
		}
	}

	public sealed class Sprite : Object
	{
		internal Texture2D texture;
		internal Rect rect;
		internal Vector2 pivot;
		internal float pixelsPerUnit;

		Sprite() { }

		/// <summary>
		/// A sprite of the <paramref name="rect"/> part of <paramref name="texture"/>, 100 pixels a unit, around the normalized
		/// <paramref name="pivot"/>; null, with an error, when the rect does not lie inside the texture.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			if (!texture)
			{
				Debug.LogError("Could not create sprite: the texture is null.");
				return null;
			}
			if (rect.x < 0f || rect.y < 0f || rect.xMax > texture.width || rect.yMax > texture.height)
			{
				Debug.LogError("Could not create sprite (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height
					+ ") from a " + texture.width + "x" + texture.height + " texture.");
				return null;
			}
			return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = 100f };
		}

		/// <summary>The sprite's box in its own space, in units.</summary>
		internal Bounds localBounds
		{
			get
			{
				Vector2 size = rect.size / pixelsPerUnit;
				Vector2 center = Vector2.Scale(new Vector2(0.5f, 0.5f) - pivot, size);
				return new Bounds(center, size);
			}
		}
	}

	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] int m_SortingOrder;
		[SerializeField] Material[] m_Materials = new Material[0];

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }

		/// <summary>The renderer's materials; the array is a copy, the materials are the renderer's own.</summary>
		public Material[] materials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }
		}

		/// <summary>The world-space box of what the renderer draws: a point at its position when it draws nothing.</summary>
		public Bounds bounds { get { return WorldBounds(); } }

		internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }

		/// <summary>The world-space box around <paramref name="local"/> placed by <paramref name="t"/>.</summary>
		internal static Bounds Transformed(Bounds local, Transform t)
		{
			Vector3 min = local.min, max = local.max;
			var world = new Bounds(t.TransformPoint(min), Vector3.zero);
			for (int i = 1; i < 8; i++)
				world.Encapsulate(t.TransformPoint(new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z)));
			return world;
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] Color m_Color = Color.white;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }

		internal override Bounds WorldBounds()
		{
			return sprite ? Transformed(sprite.localBounds, transform) : base.WorldBounds();
		}
	}
}
