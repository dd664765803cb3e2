// Stand-in for Unity's rendering types: materials, textures, sprites, renderers, canvases, particles, colliders.
// Nothing is drawn or simulated; art is a blank placeholder.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Most members keep only the values they were given, and anything beyond that does nothing.
	/// </summary>
	public class Material : Object, IPlaceholderAsset
	{
		public Material() { }
		public Material(Material source) { color = source.color; name = source.name; }
		public Material(Shader shader) { }
		public Color color { get; set; } = Color.white;
		public void SetFloat(string name, float value) { }
		public void SetColor(string name, Color value) { }
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
		public static int PropertyToID(string name) { return Animator.StringToHash(name); }
	}

	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object, IPlaceholderAsset
	{
		public virtual int width { get; set; } = 1;
		public virtual int height { get; set; } = 1;
		public FilterMode filterMode { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
		/// <summary>
		/// Returns true for any non-empty data without decoding it, and width and height stay
		/// unchanged, unlike Unity, which decodes PNG or JPG data and resizes the texture.
		/// </summary>
		public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
		public void Apply() { }
	}

	public sealed class Sprite : Object, IPlaceholderAsset
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;
		public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f));

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture?.name ?? "" };
		}
	}

	public class Font : Object, IPlaceholderAsset { }

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int[] triangles { get; set; } = new int[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public Bounds bounds { get; set; }
		public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; colors = new Color[0]; }
		public void RecalculateNormals() { }
		public void RecalculateBounds() { }
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public bool isVisible => enabled && gameObject.activeInHierarchy;
		public Material material { get; set; } = new Material();
		/// <summary>
		/// This is the same object as material, unlike Unity, where reading material gives the
		/// renderer its own instance, separate from sharedMaterial.
		/// </summary>
		public Material sharedMaterial { get => material; set => material = value; }
		public Material[] materials { get; set; } = new Material[0];
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingLayerID { get; set; }
		public Bounds bounds => new Bounds(transform.position, Vector3.zero);
		public Rendering.ShadowCastingMode shadowCastingMode { get; set; }
		public bool receiveShadows { get; set; } = true;
		public bool useLightProbes { get; set; } = true;
		public Rendering.ReflectionProbeUsage reflectionProbeUsage { get; set; }
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public bool flipY { get; set; }
		public Vector2 size { get; set; } = Vector2.one;
	}

	public sealed class MeshRenderer : Renderer { }

	public sealed class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
		public Mesh sharedMesh { get => mesh; set => mesh = value; }
	}

	public sealed class LineRenderer : Renderer
	{
		private Vector3[] _positions = new Vector3[0];
		public int positionCount { get => _positions.Length; set => Array.Resize(ref _positions, value); }
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public bool useWorldSpace { get; set; } = true;
		[Obsolete("Use positionCount.")]
		public void SetVertexCount(int count) { positionCount = count; }
		public void SetPosition(int index, Vector3 position) { _positions[index] = position; }
		public Vector3 GetPosition(int index) { return _positions[index]; }
		public void SetPositions(Vector3[] positions) { _positions = (Vector3[])positions.Clone(); }
	}

	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public Camera worldCamera { get; set; }
		public float scaleFactor { get; set; } = 1f;
		public bool overrideSorting { get; set; }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingLayerID { get; set; }
		public float planeDistance { get; set; } = 100f;
		/// <summary>
		/// Gives the nearest Canvas above this one, not the topmost one that Unity returns.
		/// </summary>
		public Canvas rootCanvas => transform.parent?.GetComponentInParent<Canvas>() ?? this;
		public static void ForceUpdateCanvases() { }
	}

	public sealed class CanvasRenderer : Component
	{
		public void SetAlpha(float alpha) { }
		/// <summary>
		/// Always 1, whatever SetAlpha was given.
		/// </summary>
		public float GetAlpha() { return 1f; }
	}

	/// <summary>A particle system: Play/Stop are kept as state; nothing is emitted.</summary>
	public sealed class ParticleSystem : Component
	{
		private bool _playing;

		public bool isPlaying => _playing;
		public bool isStopped => !_playing;
		public bool isPaused { get; private set; }
		public int particleCount => 0;
		/// <summary>
		/// Each read gives a new struct, so a value set on it is dropped, unlike Unity, whose
		/// MainModule writes through to the system.
		/// </summary>
		public MainModule main => new MainModule();

		public void Play() { Play(true); }

		public void Play(bool withChildren)
		{
			_playing = true;
			isPaused = false;
			if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>()) if (p != this) p.Play(false);
		}

		public void Stop() { Stop(true); }

		public void Stop(bool withChildren)
		{
			_playing = false;
			if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>()) if (p != this) p.Stop(false);
		}

		public void Pause() { isPaused = true; _playing = false; }
		public void Clear(bool withChildren = true) { }
		public void Simulate(float t, bool withChildren = true) { }
		public float duration => 1f;
		public float startLifetime { get; set; } = 1f;
		public float startDelay { get; set; }
		public bool IsAlive(bool withChildren = true) { return _playing; }

		public struct MainModule
		{
			public bool loop { get; set; }
			public float duration => 1f;
			public float simulationSpeed { get; set; }
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }
		public Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
	public enum ReflectionProbeUsage { Off, BlendProbes, BlendProbesAndSkybox, Simple }
}
