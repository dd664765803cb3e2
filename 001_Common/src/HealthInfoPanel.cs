/*
 * Copies a health item's icon, name and description into the panel's icon and texts.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This class manages all the health info to display
/// </summary>
public class HealthInfoPanel : MonoBehaviour {
    [SerializeField]
    private SVGImporter.SVGImage _icon;

    [SerializeField]
    private Text _header;

    [SerializeField]
    private Text _description;

    #region Set Item
    public void UpdateHealthItem(HealthItem item) {
        ChangeGraphic(_icon, item.Icon);
        ChangeText(_header, item.ItemName);
        ChangeText(_description, item.ItemDescription);
    }

    private void ChangeText(Text target, string text) {
        // Missing text targets are skipped.
        if (target) {
            target.text = text;
        }
    }

    private void ChangeGraphic(SVGImporter.SVGImage svgTarget, SVGImporter.SVGAsset svgGraphic) {
        // A null graphic leaves the current icon in place, and the icon is reassigned only when it
        // differs.
        if (svgGraphic && svgTarget.vectorGraphics != svgGraphic) {
            svgTarget.vectorGraphics = svgGraphic;
        }
    }
    #endregion
}
