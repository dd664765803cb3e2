/*
 * Contract for a predicate that decides whether a content item passes a filter.
 */
using GalnoRex.Content;

namespace Common.Content
{
    public interface IContentItemFilter
    {
        bool Filter(IContentItemVO item);
    }
}
