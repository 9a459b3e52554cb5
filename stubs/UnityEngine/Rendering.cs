// Stand-in for Unity's renderers, Sprite, Texture2D, Material and sorting layers: state only, nothing drawn (headless).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FilterMode
	{
		Bilinear
	}

	public struct SortingLayer
	{
		static readonly List<string> names = new List<string> { "Default" };

		public static int NameToID(string name)
		{
			// An unknown name is appended here and gets the next index as its id; Unity's sorting
			// layers come only from the project settings, and this call adds none.
			int i = names.IndexOf(name);
			if (i < 0)
			{
				names.Add(name);
				i = names.Count - 1;
			}
			return i;
		}

		internal static string IDToName(int id)
		{
			return id >= 0 && id < names.Count ? names[id] : "";
		}
	}

	public sealed class Sprite : Object
	{
		internal Sprite()
		{
		}
	}

	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
		public FilterMode filterMode { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		readonly Color[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < width && y < height)
			{
				pixels[y * width + x] = color;
			}
		}

		public Color GetPixel(int x, int y)
		{
			return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
		}

		// Pixels live on the CPU side only: nothing to upload.
		public void Apply()
		{
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		internal Material()
		{
		}

		public Color color { get; set; } = Color.white;

		public void SetTexture(string name, Texture value)
		{
			textures[name] = value;
		}
	}

	public class Renderer : Component
	{
		[SerializeField]
		bool m_Enabled = true;
		[SerializeField]
		int m_SortingLayerID;
		[SerializeField]
		int m_SortingOrder;
		Material m_Material;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public string sortingLayerName
		{
			get { return SortingLayer.IDToName(m_SortingLayerID); }
			set { m_SortingLayerID = SortingLayer.NameToID(value); }
		}

		public int sortingLayerID
		{
			get { return m_SortingLayerID; }
			set { m_SortingLayerID = value; }
		}

		public int sortingOrder
		{
			get { return m_SortingOrder; }
			set { m_SortingOrder = value; }
		}

		// Each renderer gets its own material instance, as Renderer.material does.
		public Material material
		{
			get { return m_Material ?? (m_Material = new Material { m_Name = "Default-Material (Instance)" }); }
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		[SerializeField]
		Sprite m_Sprite;
		[SerializeField]
		Color m_Color = Color.white;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}

		public Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}
	}

	public sealed class TrailRenderer : Renderer
	{
	}

	public sealed class MeshRenderer : Renderer
	{
	}

	public sealed class ParticleSystem : Component
	{
		public struct Particle
		{
		}
	}
}
