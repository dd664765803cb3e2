/*
 * Shows the hit points of the party's first two heroes (indices 0 and 1) on two health bars, set
 * in Awake and refreshed when UpdateStats is called.
 */
using UnityEngine;

public class MapHealth : MonoBehaviour
{
    [SerializeField]
    private PlayerMenuHealthBar _healthbarProhyas;

    [SerializeField]
    private PlayerMenuHealthBar _healthbarVambre;

    private void Awake()
    {
        UpdateStats();
    }

    public void UpdateStats()
    {
        var heroes = TelmeRix.Player.Instance.Party.Heroes;
        _healthbarProhyas.UpdateStats(heroes[0].HitPoints);
        _healthbarVambre.UpdateStats(heroes[1].HitPoints);
    }
}
