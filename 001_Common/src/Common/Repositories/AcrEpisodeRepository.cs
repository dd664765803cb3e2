using System.Linq;
using Common.Content;
using GalnoRex.Content;
using Zenject;

namespace Common.Repositories
{
    /// <summary>
    /// The backend's episodes, from the content file "episode[_lang]", found by the audio recognition code of a
    /// recording: an episode's acr_code or one of its alternative codes.
    /// </summary>
    public sealed class AcrEpisodeRepository : ContentRepository<AcrEpisode, AcrEpisodeVO>
    {
        [Inject]
        public AcrEpisodeRepository(ContentManager contentManager)
            : base(contentManager, ContentType.episode, vo => new AcrEpisode(vo))
        {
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
            return Items.FirstOrDefault(e => e.AcrCodes.Contains(code));
        }
    }
}
