/*
 * Contract for a source that hands out every content item it holds as an enumerable.
 */
using System.Collections.Generic;
using GalnoRex.Content;

namespace Common.Repositories
{
    public interface IContentContainer
    {
        IEnumerable<IContentItemVO> GetAllContent();
    }
}
