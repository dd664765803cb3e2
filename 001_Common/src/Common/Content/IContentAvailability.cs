/*
 * Contract for answering whether the content item with a given numeric id is available.
 */
namespace Common.Content
{
    public interface IContentAvailability
    {
        bool IsAvailable(uint id);
    }
}
