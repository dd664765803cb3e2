/*
 * Singly linked node holding one Y value as a long.
 */
namespace SVGImporter.ClipperLib
{
    internal class Scanbeam
    {
        internal long Y;
        internal Scanbeam Next;
    }
}
