/*
 * Singly linked node holding a Y value with left and right bound edges.
 */
namespace SVGImporter.ClipperLib
{
    internal class LocalMinima
    {
        internal long Y;
        internal TEdge LeftBound;
        internal TEdge RightBound;
        internal LocalMinima Next;
    }
}
