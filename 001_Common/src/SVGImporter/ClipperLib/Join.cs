/*
 * Pairs two output points with an integer offset point.
 */
namespace SVGImporter.ClipperLib
{
    internal class Join
    {
        internal OutPt OutPt1;
        internal OutPt OutPt2;
        internal IntPoint OffPt;
    }
}
