/*
 * Shows the party level and the hit points of the first two heroes. It refreshes them each time
 * the object is enabled and after UpgradeHeroes levels the party up.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This class manages the data for the health manager
/// </summary>
public class HealthController : MonoBehaviour {
    [SerializeField]
    private PlayerMenuHealthBar _prohyasBar;

    [SerializeField]
    private PlayerMenuHealthBar _vambreBar;

    [SerializeField]
    private Text _level;

    private Party _party;

    void OnEnable() {
        _party = TelmeRix.Player.Instance.Party;
        UpdateHeroes();
    }

    public void UpgradeHeroes() {
        _party.LevelUp();
        UpdateHeroes();
    }

    public void UpdateHeroes() {
        UpdateInfo();
        UpdateBars();
    }

    public void UpdateBars() {
        Hero[] heroes = TelmeRix.Player.Instance.Party.Heroes;

        // Hero 0 feeds the Prohyas bar and hero 1 feeds the Vambre bar, so the party needs at
        // least two heroes.
        _prohyasBar.UpdateStats(heroes[0].HitPoints);
        _vambreBar.UpdateStats(heroes[1].HitPoints);
    }

    private void UpdateInfo() {
        _level.text = _party.LevelDisplay;
    }
}
