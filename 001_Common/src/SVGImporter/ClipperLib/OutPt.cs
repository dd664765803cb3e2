/*
 * Node of a doubly linked ring of integer points, each tagged with an index.
 */
namespace SVGImporter.ClipperLib
{
    internal class OutPt
    {
        internal int Idx;
        internal IntPoint Pt;
        internal OutPt Next;
        internal OutPt Prev;
    }
}
