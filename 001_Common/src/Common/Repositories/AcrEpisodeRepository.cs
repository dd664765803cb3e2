using System.Collections.Generic;
using System.Linq;
using Common.Content;
using GalnoRex.Content;
using RSG;
using Zenject;

namespace Common.Repositories
{
    /// <summary>
    /// The backend's episodes, from the content file "episode[_lang]", found by the audio recognition code of a
    /// recording: an episode's acr_code or one of its alternative codes. It registers with the content manager, so
    /// every content sync refreshes it; until the first sync it holds no episodes.
    /// </summary>
    public sealed class AcrEpisodeRepository : IContentSyncable
    {
        private List<AcrEpisode> _episodes = new List<AcrEpisode>();

        [Inject]
        public AcrEpisodeRepository(ContentManager contentManager)
        {
            contentManager.RegisterContentSyncable(this);
        }

        /// <summary>
        /// Replaces the episodes with the synced ones; a failed sync keeps the ones held.
        /// </summary>
        public IPromise SyncContent(ContentManager contentManager)
        {
            return contentManager.GetContentData<AcrEpisodeVO>(ContentType.episode)
                .Then(vos => { _episodes = vos.Select(vo => new AcrEpisode(vo)).ToList(); return Promise.Resolved(); });
        }

        public bool HasEpisodeWithAcrCode(string code)
        {
            return GetEpisodeFromAcrCode(code) != null;
        }

        /// <summary>
        /// Null when no episode has the code; codes compare ordinally.
        /// </summary>
        public AcrEpisode GetEpisodeFromAcrCode(string code)
        {
            return _episodes.FirstOrDefault(e => e.AcrCodes.Contains(code));
        }
    }
}
