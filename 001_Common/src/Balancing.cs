using UnityEngine;

/// <summary>
/// The game's growth curves. Every value grows by a fixed factor per level, so a level is always
/// the same step up from the one before. A sword's statVariation is a fraction that makes one
/// sword stronger (and dearer to upgrade) than another of the same level: 0.1 is ten percent more.
/// </summary>
public static class Balancing
{
    const float PlayerAttackBase = 10f;
    const float PlayerAttackGrowth = 1.1f;

    const float SwordUpgradeCostBase = 50f;
    const float SwordUpgradeCostGrowth = 1.15f;

    const float EnemyHealthGrowth = 1.1f;
    const float EnemyAttackGrowth = 1.08f;

    const float HeroHealthGrowth = 1.08f;

    const float RequiredExpBase = 100f;
    const float RequiredExpGrowth = 1.2f;

    const float EncounterLootRewardBase = 20f;
    const float EncounterLootRewardGrowth = 1.1f;

    /// <summary>
    /// Attack of a sword at a level: 10 at level 0, 11 at level 1, 12.1 at level 2 for a sword
    /// without variation.
    /// </summary>
    public static float GetPlayerAttack(int level, float statVariation)
    {
        return PlayerAttackBase * Mathf.Pow(PlayerAttackGrowth, level) * (1f + statVariation);
    }

    /// <summary>
    /// Splints it costs to bring a sword up to the given level: 50 for level 1, 57.5 for level 2
    /// for a sword without variation.
    /// </summary>
    public static float GetSwordUpgradeCost(int level, float statVariation)
    {
        return SwordUpgradeCostBase * Mathf.Pow(SwordUpgradeCostGrowth, level - 1) * (1f + statVariation);
    }

    /// <summary>
    /// Maximum health of an enemy whose level-0 maximum is baseHealth.
    /// </summary>
    public static float GetEnemyHealth(float baseHealth, int level)
    {
        return baseHealth * Mathf.Pow(EnemyHealthGrowth, level);
    }

    /// <summary>
    /// Attack of an enemy whose level-0 attack is baseAttack.
    /// </summary>
    public static float GetEnemyAttack(float baseAttack, int level)
    {
        return baseAttack * Mathf.Pow(EnemyAttackGrowth, level);
    }

    /// <summary>
    /// Maximum hit points of a hero whose level-0 maximum is baseHealth, at the party's level.
    /// </summary>
    public static float GetHeroHealth(float baseHealth, int level)
    {
        return baseHealth * Mathf.Pow(HeroHealthGrowth, level);
    }

    /// <summary>
    /// Total experience the party needs to reach a level, counted from level 0: 0 for level 0, 100
    /// for level 1, 220 for level 2, as each level takes 1.2 times the experience of the one
    /// before.
    /// </summary>
    public static float GetRequiredExp(int level)
    {
        return RequiredExpBase * (Mathf.Pow(RequiredExpGrowth, level) - 1f) / (RequiredExpGrowth - 1f);
    }

    /// <summary>
    /// Splints won in an encounter whose enemies have the given level.
    /// </summary>
    public static float GetEncounterLootReward(int enemyLevel)
    {
        return EncounterLootRewardBase * Mathf.Pow(EncounterLootRewardGrowth, enemyLevel);
    }
}
