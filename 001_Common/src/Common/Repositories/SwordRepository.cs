using System.Collections.Generic;
using System.Linq;
using Common.Content;
using GalnoRex.Content;
using Zenject;

namespace Common.Repositories
{
    /// <summary>
    /// The backend's swords, from the content file "sword[_lang]".
    /// </summary>
    public sealed class SwordRepository : ContentRepository<Sword, SwordVO>
    {
        [Inject]
        public SwordRepository(ContentManager contentManager)
            : base(contentManager, ContentType.sword, vo => new Sword(vo))
        {
        }

        public IEnumerable<Sword> GetAllSwords()
        {
            return Items;
        }

        /// <summary>
        /// Null when no sword has the id.
        /// </summary>
        public Sword GetSwordById(uint id)
        {
            return Items.FirstOrDefault(s => s.Id == id);
        }

        /// <summary>
        /// Null when no sword has the slug.
        /// </summary>
        public Sword GetSwordBySlug(string slug)
        {
            return Items.FirstOrDefault(s => s.Slug == slug);
        }
    }
}
