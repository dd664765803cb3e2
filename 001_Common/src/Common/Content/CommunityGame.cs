/*
 * Read-only IContentItem view of a CommunityGameVO, exposing its optional start and end dates and
 * two reward lists. The lists are the VO's own List instances, so a caller that edits one changes
 * the VO's data.
 */
using System;
using System.Collections.Generic;
using GalnoRex.Content;

namespace Common.Content
{
    public class CommunityGame : IContentItem
    {
        private readonly CommunityGameVO _vo;

        public CommunityGame(CommunityGameVO vo)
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

        public DateTimeOffset? StartDate
        {
            get { return _vo.startDate; }
        }

        public DateTimeOffset? EndDate
        {
            get { return _vo.endDate; }
        }

        public List<CommunityGameVO.RewardsInfo> RewardsPoints
        {
            get { return _vo.rewardsPoints; }
        }

        public List<CommunityGameVO.RewardsInfo> RewardsPlays
        {
            get { return _vo.rewardsPlays; }
        }
    }
}
