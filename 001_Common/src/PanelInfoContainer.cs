/*
 * Displays a sword's level, name and active ability text and icon, and can blank them with
 * HideAll. It also drives a MaskHide animator bool and named triggers. It exposes the level text
 * position and the upgrade button to other code.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// This class is a display of the sword values of the user
/// </summary>
public class PanelInfoContainer : MonoBehaviour {

    [SerializeField]
    private Animator _animator;

    [SerializeField]
    private TextLocalizer _levelLocalizer;

    [SerializeField]
    private Text _header;

    [SerializeField]
    private Text _primaryAbilityText;

    [SerializeField]
    private SVGImporter.SVGImage _primaryIcon;

    [SerializeField]
    private Transform _levelText;

    [SerializeField]
    private Button _button;

    /// <summary>
    /// The hash is computed once so ChangeState does not hash the name on every call.
    /// </summary>
    private int _maskHideHash = Animator.StringToHash("MaskHide");

    public void UpdateSword(TelmeRix.Sword sword) {

        if (_levelLocalizer) {
            // The level is shown one higher than stored, so a sword at level 0 displays 1.
            _levelLocalizer.Localize(sword.Level+1);
        }

        ChangeText(_primaryAbilityText, sword.ActiveDescription);
        ChangeText(_header, sword.Name);
        ChangeGraphic(_primaryIcon, sword.ActiveIcon);
    }

    public void HideAll() {
        _levelLocalizer.Text = string.Empty;
        ChangeText(_header, string.Empty);
        ChangeText(_primaryAbilityText, string.Empty);

        ChangeGraphic(_primaryIcon, null);
    }

    public void ChangeState(bool value) {
        _animator.SetBool(_maskHideHash, value);
    }

    public void SetTrigger(string trigger) {
        _animator.SetTrigger(trigger); 
    }

    public Vector3 GetLevelTextLocation() {
        return _levelText.position;
    }

    public Button GetUpgradeButton() {
        return _button;
    }

    private void ChangeText(Text target, string text) {
        if (target) {
            target.text = text;
        }
    }

    private void ChangeGraphic(SVGImporter.SVGImage svgTarget, SVGImporter.SVGAsset svgGraphic) {
        if (svgTarget == null) return;

        //small performance improvement
        if (svgTarget.vectorGraphics != svgGraphic) {
            svgTarget.vectorGraphics = svgGraphic;
        }
    }
}
