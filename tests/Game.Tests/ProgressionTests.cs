/*
 * Checks the pure progression math directly, without a game run: XP and levels, rank from a curve,
 * and the big-number and currency strings.
 */
using System.Globalization;
using System.Threading;
using Common;
using Common.User;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The numbers a player sees: XP and levels, rank from XP, big amounts.</summary>
	public class ProgressionTests
	{
		[Fact]
		public void SwordXpAndLevelAreInverse()
		{
			Assert.Equal(1, XpUtils.XpFromSwordLevel(1));
			Assert.Equal(25, XpUtils.XpFromSwordLevel(3));
			Assert.Equal(3f, XpUtils.SwordLevelFromXp(25), 3);
			// Level 2.5 turns into XP and back into progress 0.5, which is the fraction past level
			// 2.
			Assert.Equal(0.5f, XpUtils.SwordProgressFromXp(XpUtils.XpFromSwordLevel(2.5f)), 1);
			Assert.Equal(4, XpUtils.XpFromPlayerLevel(2));
		}

		[Fact]
		public void RankNameStaysOnTheRankReachedAndProgressIsTheFraction()
		{
			// A linear curve from XP 0 at rank 1 to XP 1000 at rank 11, so XP 290 gives 1 +
			// 290/100 = 3.9.
			var curve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1000, 11));
			var rank = new PlayerRank(new PlayerRank.Settings { LevelToRankCurve = curve });

			var info = rank.GetRankInfoFromXP(290);

			Assert.Equal(3.9f, info.Rank, 3);
			// The name key uses the rank reached, 3, and the progress is the remaining 0.9.
			Assert.Equal("player_rank_3", info.RankNameKey);
			Assert.Equal(0.9f, info.Progress, 3);
		}

		[Fact]
		public void BigNumbersKeepFourDigitsBeforeTheirSuffix()
		{
			// The invariant culture makes the thousands separator a comma on any machine.
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

			// 0.2 shows as 1, not 0. Up to 9,999 the value is shown in full, 12345 is cut to 12k,
			// and 2e28 is beyond every suffix.
			Assert.Equal("1", 0.2f.FormatBigNumber());
			Assert.Equal("9,999", 9999f.FormatBigNumber());
			Assert.Equal("12k", 12345f.FormatBigNumber());
			Assert.Equal("10M", 10000000f.FormatBigNumber());
			Assert.Equal("?????", 2e28f.FormatBigNumber());
			Assert.Equal("$ 250", 250f.FormatCurrency());
		}
	}
}
