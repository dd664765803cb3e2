/*
 * Read-only IContentItem view of an AchievementVO. Every property returns the matching VO field on
 * each access, with no checks or defaults.
 */
using GalnoRex.Content;

namespace Common.Content
{
    public sealed class Achievement : IContentItem
    {
        private readonly AchievementVO _vo;

        public Achievement(AchievementVO vo)
        {
            _vo = vo;
        }

        public uint Id
        {
            get { return _vo.id; }
        }

        public bool Locked
        {
            get { return _vo.locked; }
        }

        public string Name
        {
            get { return _vo.name; }
        }

        public string ImageUrl
        {
            get { return _vo.image; }
        }

        public uint SwordId
        {
            get { return _vo.sword_id; }
        }

        public AchievementVO.EarnMethod EarnMethod
        {
            get { return _vo.earn_method; }
        }
    }
}
