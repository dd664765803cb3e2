// Stand-in for the SVG Importer plug-in's runtime types: an SVG asset is art (a blank placeholder); SVGImage and
// SVGRenderer hold the asset, colour and sorting they are given. Nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace SVGImporter
{
	public class SVGAsset : ScriptableObject, IPlaceholderAsset { }

	public class SVGImage : MaskableGraphic
	{
		[SerializeField] private SVGAsset _vectorGraphics;
		[SerializeField] private bool _preserveAspect;

		public SVGAsset vectorGraphics { get => _vectorGraphics; set => _vectorGraphics = value; }
		public bool preserveAspect { get => _preserveAspect; set => _preserveAspect = value; }
	}

	[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
	public class SVGRenderer : MonoBehaviour
	{
		[SerializeField] private SVGAsset _vectorGraphics;
		[SerializeField] private Color _color = Color.white;
		[SerializeField] private bool _overrideSorter;

		public SVGAsset vectorGraphics { get => _vectorGraphics; set => _vectorGraphics = value; }
		public Color color { get => _color; set => _color = value; }
		public bool overrideSorter { get => _overrideSorter; set => _overrideSorter = value; }

		public int sortingOrder
		{
			get => GetComponent<MeshRenderer>().sortingOrder;
			set => GetComponent<MeshRenderer>().sortingOrder = value;
		}

		public string sortingLayerName
		{
			get => GetComponent<MeshRenderer>().sortingLayerName;
			set => GetComponent<MeshRenderer>().sortingLayerName = value;
		}
	}
}
