using DG.Tweening;
using UnityEngine;

/// <summary>
/// The splints won in battle: coins jump from where they were won into the loot bag, and the
/// reward for the enemies' level, times the modifier, is added to the player's splints.
/// </summary>
public class EncounterLootReward : MonoBehaviour
{
    [SerializeField]
    private GameObject _coinPrefab;

    [SerializeField]
    private int _coinCount = 5;

    [SerializeField]
    private Transform _lootBag;

    [SerializeField]
    private float _flightTime = 0.8f;

    /// <summary>
    /// Without addToCounter the coins only show.
    /// </summary>
    public void CreateAutoLoot(Vector2 position, float modifier, bool addToCounter)
    {
        for (int i = 0; i < _coinCount; i++)
        {
            var coin = Instantiate(_coinPrefab, position, Quaternion.identity) as GameObject;
            coin.transform.SetParent(transform, true);
            // Each coin lands a little after the one before.
            coin.transform.DOJump(_lootBag.position, 1f, 1, _flightTime + i * 0.1f).OnComplete(() => Destroy(coin));
        }

        if (addToCounter)
        {
            var player = TelmeRix.Player.Instance;
            player.Splints += Balancing.GetEncounterLootReward(player.Difficulty.EnemyLevel) * modifier;
        }
    }
}
