// Stand-in for Unity's rendering objects: plain state, nothing is drawn. Materials and meshes hold
// their values; a renderer's material is copied for that renderer on first use, as in Unity;
// RenderSettings holds the scene's skybox and ambient light; GUI draws nothing.
namespace UnityEngine
{
	public sealed class Shader : Object
	{
	}

	public class Material : Object
	{
		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureOffset { get; set; }
		internal Renderer owner;

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			color = source.color;
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
		}
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
		}
	}

	public sealed class Sprite : Object
	{
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices { get; set; }
		public int[] triangles { get; set; }
		public Vector2[] uv { get; set; }
		public Vector2[] uv2 { get; set; }
	}

	public class Renderer : Component
	{
		Material assigned;

		public bool enabled { get; set; } = true;

		// The material of this renderer only: the first read replaces a shared one with a copy.
		public Material material
		{
			get
			{
				if (assigned != null && assigned.owner != this)
					assigned = new Material(assigned) { name = assigned.name + " (Instance)", owner = this };
				return assigned;
			}
			set { assigned = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public sealed class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
	}

	public sealed class RenderSettings
	{
		public static Material skybox { get; set; }
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f);

		public static void ResetForHost()
		{
			skybox = null;
			ambientLight = new Color(0.2f, 0.2f, 0.2f);
		}
	}

	public class GUI
	{
		public static void DrawTexture(Rect position, Texture image)
		{
		}
	}
}
