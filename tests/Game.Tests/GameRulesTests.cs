/*
 * Checks the game's pure rules without loading scenes: element matchups, the Balancing growth
 * curves, and how TrophyController applies a statistic's set type. The trophy test builds its
 * statistics and trophies from JSON on fresh scriptable objects, then reads completion and
 * progress back through the controller.
 */
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The rules the game state rests on: elements, growth curves, how statistics are set.</summary>
	public class GameRulesTests : EngineTest
	{
		[Fact]
		public void AHitIsEffectiveOnlyAgainstItsOwnElement()
		{
			Assert.Equal(4, Element.Types.Distinct().Count());
			Assert.DoesNotContain(Element.Type.None, Element.Types);
			// Each element is strong only against itself, and the multiplier is 2 for that case
			// and 1 otherwise.
			Assert.True(Element.IsStronger(Element.Type.Charm, Element.Type.Charm));
			Assert.Equal(2f, Element.GetMultiplier(Element.Type.Wild, Element.Type.Wild));
			Assert.False(Element.IsStronger(Element.Type.Charm, Element.Type.Power));
			Assert.Equal(1f, Element.GetMultiplier(Element.Type.Charm, Element.Type.Power));
			// None is not strong even against itself.
			Assert.False(Element.IsStronger(Element.Type.None, Element.Type.None));
		}

		[Fact]
		public void ValuesGrowByAFixedFactorPerLevelAndWithASwordsVariation()
		{
			Assert.Equal(10f, Balancing.GetPlayerAttack(0, 0f), 3);
			// Attack grows by 1.1 per level: 10 → 11 → 12.1 at level 2. A sword's variation of 0.1
			// multiplies the base by 1.1 as well.
			Assert.Equal(12.1f, Balancing.GetPlayerAttack(2, 0f), 3);
			Assert.Equal(11f, Balancing.GetPlayerAttack(0, 0.1f), 3);
			Assert.Equal(50f, Balancing.GetSwordUpgradeCost(1, 0f), 3);
			// Upgrade cost grows by 1.15 per level: 50 at level 1, 57.5 at level 2.
			Assert.Equal(57.5f, Balancing.GetSwordUpgradeCost(2, 0f), 3);
			Assert.Equal(0f, Balancing.GetRequiredExp(0), 3);
			// Required experience adds up across levels: 100 for level 1 plus 120 for level 2
			// makes 220.
			Assert.Equal(220f, Balancing.GetRequiredExp(2), 3);
			Assert.True(Balancing.GetEnemyHealth(100f, 3) > Balancing.GetEnemyHealth(100f, 2));
		}

		[Fact]
		public void AStatisticIsAddedToReplacedOrRaisedAsItsSetTypeSays()
		{
			var statistics = ScriptableObject.CreateInstance<TrophyStatistics>();
			// Set types 0, 1 and 2: Kills adds each value, Streak replaces it, MaxHit keeps the
			// larger one.
			JsonUtility.FromJsonOverwrite("{\"_statistics\":[{\"_tag\":\"Kills\",\"_setType\":0},{\"_tag\":\"Streak\",\"_setType\":1},{\"_tag\":\"MaxHit\",\"_setType\":2}]}", statistics);
			var trophies = new[] { "Kills", "Streak", "MaxHit" }.Select(tag =>
			{
				var trophy = ScriptableObject.CreateInstance<TelmeRix.Trophy>();
				// Every trophy completes at 10, using comparator 3.
				JsonUtility.FromJsonOverwrite("{\"_statisticTag\":\"" + tag + "\",\"_comperator\":3,\"_completeValue\":10}", trophy);
				return trophy;
			}).ToArray();
			var controller = Object.Instantiate(Host.CreatePrefab("Trophies", typeof(TrophyController)).GetComponent<TrophyController>()
				.Set("_trophies", trophies).Set("_statistics", statistics));

			// Setting 6 and then 5 separates the three rules: the sum is 11, the last value is 5
			// and the maximum is 6.
			foreach (var value in new[] { 6f, 5f })
			{
				controller.SetValue("Kills", value);
				controller.SetValue("Streak", value);
				controller.SetValue("MaxHit", value);
			}

			Assert.Equal(new[] { true, false, false }, trophies.Select(t => t.IsCompleted));
			// Progress is capped at the target, so Kills at 11 shows "10/10".
			Assert.Equal(new[] { "10/10", "5/10", "6/10" }, trophies.Select(controller.GetProgress));
		}
	}
}
