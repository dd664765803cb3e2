// Stand-in for UnityEngine.UI graphics: Graphic (colour), Image, RawImage, Text, mesh effects, layout elements. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] private Color m_Color = Color.white;
		[SerializeField] private bool m_RaycastTarget = true;
		[SerializeField] private Material m_Material;

		public virtual Color color { get => m_Color; set => m_Color = value; }
		public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
		public virtual Material material { get => m_Material; set => m_Material = value; }
		public RectTransform rectTransform => (RectTransform)transform;
		public Canvas canvas => GetComponentInParent<Canvas>();

		public virtual void SetAllDirty() { }
		public virtual void SetVerticesDirty() { }
		public virtual void SetMaterialDirty() { }
		public virtual void SetNativeSize() { }
		/// <summary>
		/// Sets the alpha of color at once and ignores duration; Unity instead tweens the
		/// CanvasRenderer's alpha over duration and leaves color as it is.
		/// </summary>
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { color = new Color(color.r, color.g, color.b, alpha); }
		/// <summary>
		/// Replaces color at once and ignores duration and useAlpha; Unity tweens the
		/// CanvasRenderer's colour instead, and keeps its alpha when useAlpha is false.
		/// </summary>
		public void CrossFadeColor(Color target, float duration, bool ignoreTimeScale, bool useAlpha) { color = target; }
	}

	public abstract class MaskableGraphic : Graphic
	{
		public bool maskable { get; set; } = true;
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }

		[SerializeField] private Sprite m_Sprite;
		[SerializeField] private Type m_Type;
		[SerializeField] private float m_FillAmount = 1f;
		[SerializeField] private bool m_PreserveAspect;

		public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
		/// <summary>
		/// Shares the sprite field, unlike Unity, where overrideSprite is a separate field and its
		/// getter falls back to sprite when none is set.
		/// </summary>
		public Sprite overrideSprite { get => m_Sprite; set => m_Sprite = value; }
		public Type type { get => m_Type; set => m_Type = value; }
		public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
		public bool preserveAspect { get => m_PreserveAspect; set => m_PreserveAspect = value; }

		public override void SetNativeSize()
		{
			if (m_Sprite != null) rectTransform.sizeDelta = m_Sprite.rect.size;
		}
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField] private Texture m_Texture;
		[SerializeField] private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

		public Texture texture { get => m_Texture; set => m_Texture = value; }
		public Rect uvRect { get => m_UVRect; set => m_UVRect = value; }

		public override void SetNativeSize()
		{
			if (m_Texture != null) rectTransform.sizeDelta = new Vector2(m_Texture.width * uvRect.width, m_Texture.height * uvRect.height);
		}
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] private string m_Text = "";
		[SerializeField] private Font m_Font;
		[SerializeField] private int m_FontSize = 14;
		[SerializeField] private TextAnchor m_Alignment;

		public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
		public Font font { get => m_Font; set => m_Font = value; }
		public int fontSize { get => m_FontSize; set => m_FontSize = value; }
		public TextAnchor alignment { get => m_Alignment; set => m_Alignment = value; }
	}

	/// <summary>The vertices of a graphic, as a mesh effect edits them.</summary>
	public class VertexHelper
	{
		private readonly List<UIVertex> _vertices = new List<UIVertex>();

		public int currentVertCount => _vertices.Count;
		public void AddVert(UIVertex v) { _vertices.Add(v); }
		public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = _vertices[i]; }
		public void SetUIVertex(UIVertex vertex, int i) { _vertices[i] = vertex; }
		public void GetUIVertexStream(List<UIVertex> stream) { stream.Clear(); stream.AddRange(_vertices); }
	}

	public abstract class BaseMeshEffect : UIBehaviour
	{
		protected Graphic graphic => GetComponent<Graphic>();
		public abstract void ModifyMesh(VertexHelper vh);
		public virtual void ModifyMesh(Mesh mesh) { }
	}

	public class GraphicRaycaster : BaseRaycaster { }

	/// <summary>Sizes a layout asks of its element; nothing is laid out.</summary>
	public class LayoutElement : UIBehaviour
	{
		[SerializeField] private float m_MinWidth = -1f;

		public float minWidth { get => m_MinWidth; set => m_MinWidth = value; }
	}

	public static class LayoutRebuilder
	{
		/// <summary>
		/// Neither this nor MarkLayoutForRebuild does anything here; Unity rebuilds the layout
		/// under the given transform at once, or queues the rebuild.
		/// </summary>
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
		public static void MarkLayoutForRebuild(RectTransform rect) { }
	}
}

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public struct UIVertex
	{
		public Vector3 position;
		public Vector3 normal;
		public Color32 color;
		public Vector2 uv0, uv1, uv2, uv3;
		public Vector4 tangent;
	}

	/// <summary>Alpha and interaction of a UI group.</summary>
	public sealed class CanvasGroup : Behaviour
	{
		[SerializeField] private float m_Alpha = 1f;
		[SerializeField] private bool m_Interactable = true;
		[SerializeField] private bool m_BlocksRaycasts = true;
		[SerializeField] private bool m_IgnoreParentGroups;

		public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
		public bool interactable { get => m_Interactable; set => m_Interactable = value; }
		public bool blocksRaycasts { get => m_BlocksRaycasts; set => m_BlocksRaycasts = value; }
		public bool ignoreParentGroups { get => m_IgnoreParentGroups; set => m_IgnoreParentGroups = value; }
	}
}
