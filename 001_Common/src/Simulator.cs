/*
 * Automates encounter choices. Optimal selection targets the enemy that gets the best element
 * multiplier from any of the hero's swords; otherwise the combat manager picks the target. After a
 * win it can restore all heroes' health and levels the party's cheapest sword if the player holds
 * enough splints.
 */
using TelmeRix;
using UnityEngine;

public class Simulator : MonoBehaviour
{
	[SerializeField]
	private bool _healthRestore;

	[SerializeField]
	private bool _optimalSelect;

	/// <summary>
	/// Returns null when optimal selection finds no sword and enemy pair with a multiplier above 0.
	/// </summary>
	public EncounterPawn SelectEnemy(CombatManager combatManager, EncounterHero encounterHero, Hero hero)
	{
		EncounterPawn result = null;
		if (_optimalSelect)
		{
			int heroSwordIndex = 0;
			int enemyIndex = 0;
			float bestMultiplier = 0f;
			int[] swordIndices = hero.SwordIndices;
			for (int i = 0; i < swordIndices.Length; i++)
			{
				for (int j = 0; j < combatManager.AliveEnemies.Count; j++)
				{
					Sword sword = SwordCollection.Instance.GetSword(swordIndices[i]);
					float multiplier = Element.GetMultiplier(sword.ElementType, combatManager.AliveEnemies[j].CurrentForm.ElementType);
					// Because the comparison is strict, the first pair found wins among equal
					// multipliers.
					if (multiplier > bestMultiplier)
					{
						heroSwordIndex = i;
						enemyIndex = j;
						bestMultiplier = multiplier;
					}
				}
			}
			if (bestMultiplier > 0f)
			{
				// The winning sword comes to hand when it is not there already.
				if (heroSwordIndex != hero.PrimarySword)
				{
					encounterHero.SwapSwords();
				}
				result = combatManager.AliveEnemies[enemyIndex];
			}
		}
		else
		{
			result = combatManager.SelectEnemy();
		}
		return result;
	}

	public void HeroesWin()
	{
		TelmeRix.Player player = TelmeRix.Player.Instance;
		Party party = player.Party;
		if (_healthRestore)
		{
			for (int i = 0; i < party.Heroes.Length; i++)
			{
				party.Heroes[i].HitPoints.Current = party.Heroes[i].HitPoints.Maximum;
			}
		}
		int swordIndex = -1;
		int heroIndex = -1;
		float lowestLevelSplints = float.MaxValue;
		// Finds the sword with the lowest LevelSplints across all heroes, keeping the first on
		// ties. At least one hero must hold a sword, or the indices stay -1.
		for (int j = 0; j < party.Heroes.Length; j++)
		{
			Hero hero = party.Heroes[j];
			for (int k = 0; k < hero.SwordIndices.Length; k++)
			{
				float levelSplints = hero.GetSword(k).LevelSplints;
				if (levelSplints < lowestLevelSplints)
				{
					lowestLevelSplints = levelSplints;
					heroIndex = j;
					swordIndex = k;
				}
			}
		}
		Sword sword = party.Heroes[heroIndex].GetSword(swordIndex);
		// Only that cheapest sword is considered; if the player cannot afford it, nothing levels
		// up.
		if (player.Splints >= sword.LevelSplints)
		{
			sword.LevelUp();
			Debug.LogFormat(" Hero {1} Sword {2} at {0}: {3}", TelmeRix.Player.Instance.EncountersWon, heroIndex, sword.Name, sword.Level);
		}
	}

	public void EnemiesWin()
	{
		Debug.Log("Encounter: " + TelmeRix.Player.Instance.EncountersWon);
	}
}
