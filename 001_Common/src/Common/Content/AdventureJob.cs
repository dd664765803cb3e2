/*
 * Wraps a TimeGameVO as a timed job whose VO fields pass straight through. TimeFinished and
 * SessionCompleteTime are settable runtime values held on this object. The sort index given at
 * construction and a random value drawn once are exposed unchanged.
 */
using System.Collections.Generic;
using GalnoRex.Content;
using UnityEngine;

namespace Common.Content
{
    public sealed class AdventureJob : IContentItem
    {
        private readonly int _sortFudge;
        private readonly TimeGameVO _vo;
        private readonly int _sortIndex;

        public AdventureJob(TimeGameVO vo, int sortIndex)
        {
            _vo = vo;
            SessionCompleteTime = 0;
            _sortIndex = sortIndex;
            // Drawn once per job, so every read of SortFudge returns the same value; int.MaxValue
            // is never drawn because the upper bound is exclusive.
            _sortFudge = Random.Range(int.MinValue, int.MaxValue);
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

        public string Description
        {
            get { return _vo.description; }
        }

        public int Duration
        {
            get { return _vo.duration; }
        }

        public float TimeRemaining
        {
            // Seconds left against Time.time: TimeFinished 100 at Time.time 40 gives 60. The value
            // goes negative after the finish time, and before TimeFinished is set it equals minus
            // Time.time.
            get { return TimeFinished - Time.time; }
        }

        public float TimeFinished { get; set; }

        public string BackgroundImage
        {
            get { return _vo.image; }
        }

        public List<RewardVO> Rewards
        {
            get { return _vo.rewards; }
        }

        public int SortIndex
        {
            get { return _sortIndex; }
        }

        public int SortFudge
        {
            get { return _sortFudge; }
        }

        public float SessionCompleteTime { get; set; }
    }
}
