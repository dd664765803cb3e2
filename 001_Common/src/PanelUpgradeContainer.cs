/*
 * Shows the cost and attack gain of upgrading one of the two equipped swords. Button clicks go to
 * the PlayerInventory last passed in, which upgrades the primary or secondary sword depending on
 * the serialized order.
 */
using TelmeRix;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This script updates and manages the buttons for upgrading swords
/// </summary>
public class PanelUpgradeContainer : MonoBehaviour {

    private enum SwordOrder {
        Primary,
        Secondary
    }

    [SerializeField]
    private SwordOrder _sword;

    [SerializeField]
    private TMPro.TMP_Text _nextAttackValue;

    [SerializeField]
    private Button _upgradeButton;

    private PlayerInventory _inventory;

    private void Start() {
        _upgradeButton.onClick.AddListener(UpgradeSword);
    }

    public void UpdateSword(Sword sword, PlayerInventory inventory) {
        _inventory = inventory;

        if (sword) { 

            //Cost
            _upgradeButton.interactable = Player.Instance.Splints >= sword.LevelSplints;

            string splints = sword.LevelSplints.FormatCurrency();
            SetButtonText(splints);

            //Attack
            float attackGain = sword.GetUpgradedAttackValue() - sword.Attack;
            _nextAttackValue.text = attackGain.FormatBigNumber();
        } else {
            _upgradeButton.interactable = false;
        }

    }

    public void EmptySlot(PlayerInventory inventory) {
        _inventory = inventory;
        _upgradeButton.interactable = false;
        SetButtonText(string.Empty);
        _nextAttackValue.text = string.Empty;
    }

    private void SetButtonText(string value) {
        // Inactive children are included so every label under the button gets the same text.
        TMP_Text[] allTexts = _upgradeButton.GetComponentsInChildren<TMP_Text>(true);
        for (int i = 0; i < allTexts.Length; i++) {
            allTexts[i].text = value;
        }
    }

    private void UpgradeSword() {
        if (_sword == SwordOrder.Primary) {
            _inventory.UpgradePrimarySword();
        } else {
            _inventory.UpgradeSecondarySword();
        }
    }
}
