// Stand-in for the parts of SVG Importer's polygon clipper (ClipperLib) that the game's copy of it lacks: the
// types its node classes refer to.
using System.Collections.Generic;

namespace SVGImporter.ClipperLib
{
	public struct IntPoint
	{
		public long X, Y;
		public IntPoint(long x, long y) { X = x; Y = y; }
	}

	public class TEdge { }

	public class PolyNode
	{
		protected internal List<PolyNode> m_Childs = new List<PolyNode>();
	}
}
