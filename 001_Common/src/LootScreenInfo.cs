/*
 * Fills a sword detail panel from a Sword. It hides the listed objects, applies the sword's vector
 * graphic to every image, and writes name, description, level and attack. The two-argument Apply
 * also shows a previous attack next to the new one.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using TelmeRix;
using SVGImporter;

public class LootScreenInfo : MonoBehaviour
{
    [SerializeField]
    private SVGImage[] _swordImages;
    [SerializeField]
    private TMP_Text _swordNameText;
    [SerializeField]
    private Text _swordDescriptionText;
    [SerializeField]
    private Text _swordLevelText;
    [SerializeField]
    private TMP_Text _swordAttackText;
    [SerializeField]
    private TMP_Text _swordAttackTextNew;
    [SerializeField]
    private GameObject[] _disableObjects;
    
    /// <summary>
    /// Every listed object is deactivated before the visuals are set. Neither array is
    /// null-checked, so both must be assigned.
    /// </summary>
    public void Apply(Sword sword)
    {
        for (int i = 0; i < _disableObjects.Length; i++)
        {
            _disableObjects[i].SetActive(false);
        }
        SetSwordVisuals(sword);
    }

    public void Apply(Sword newSword, float prevAttack)
    {
        // The single-argument overload writes the new attack into _swordAttackTextNew. This
        // overload then adds the previous value to _swordAttackText.
        Apply(newSword);

        if (_swordAttackText != null)
        {
            _swordAttackText.text = prevAttack.FormatBigNumber();
        }
    }
    
    private void SetSwordVisuals(Sword sword)
    {
        for (int i = 0; i < _swordImages.Length; i++)
        {
            _swordImages[i].vectorGraphics = sword.UiGraphic;
        }

        // Each text field is optional. Unassigned ones are skipped.
        if (_swordNameText != null)
        {
            _swordNameText.text = string.Format("{0} {1}", sword.Name, Localizer.Localize("[telmerix]"));
        }
        if (_swordDescriptionText != null)
        {
            _swordDescriptionText.text = sword.Description;
        }
        if (_swordLevelText != null)
        {
            // The level is shown one higher than stored: level 0 displays as 1.
            _swordLevelText.text = Localizer.Localize("[level_text_sword]", sword.Level + 1);
        }

        if (_swordAttackTextNew != null)
        {
            _swordAttackTextNew.text = sword.Attack.FormatBigNumber();
        }
    }
}
