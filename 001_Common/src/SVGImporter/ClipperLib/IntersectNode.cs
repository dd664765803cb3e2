/*
 * Records two edges together with an integer point where they meet.
 */
namespace SVGImporter.ClipperLib
{
    public class IntersectNode
    {
        internal TEdge Edge1;
        internal TEdge Edge2;
        internal IntPoint Pt;
    }
}
