/*
 * Contract for a content item that exposes its numeric id and whether it is locked.
 */
namespace GalnoRex.Content
{
    public interface IContentItem
    {
        uint Id { get; }
        bool Locked { get; }
    }
}
