/*
 * Shows a detail panel for one sword through a static entry point. Awake records the single live
 * instance and hides the panel. ShowPanel forwards to that instance and does nothing when none
 * exists. Opening fills the icons, texts and attack value from the sword and from the type info of
 * its element, then fires a sword detail analytics signal. ClosePanel plays the hide animation and
 * deactivates the panel when the animation ends.
 */
using Miteza.Analytics;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// This class shows the detailed info about a sword item
/// </summary>
public class InfoPanel : MonoBehaviour {

    [SerializeField]
    private GameObject _panel;

    [SerializeField]
    private SVGImporter.SVGImage _item;

    [SerializeField]
    private SVGImporter.SVGImage _background;

    [SerializeField]
    private SVGImporter.SVGImage _ability;

    [SerializeField]
    private SVGImporter.SVGImage _typeIcon;

    [SerializeField]
    private TMPro.TMP_Text _header;

    [SerializeField]
    private TMPro.TMP_Text _abilityDescription;

    [SerializeField]
    private TMPro.TMP_Text _attack;

    [Inject]
    private Miteza.Analytics.SwordDetailSignal.Trigger _swordDetailTrigger;

    /// <summary>
    /// Blocks a second ShowPanel call from replacing the content while the panel is open.
    /// </summary>
    private bool _isOpen;
    private static InfoPanel _instance;
    private MenuPanel _menuPanel;

    private void Awake() {
        _instance = this;

        if (_panel.activeSelf) {
            _panel.SetActive(false);
        }

        _menuPanel = _panel.GetComponent<MenuPanel>();
    }

    private void OnDestroy() {
        // Clearing the static reference makes ShowPanel a no-op once this object is gone.
        _instance = null;
    }

    public static void ShowPanel(TelmeRix.Sword sword) {

        if (_instance) {
            _instance.DoShowPanel(sword);
        }
    }

    private void DoShowPanel(TelmeRix.Sword sword) {
        if (_isOpen) return;
        if (sword == null) return;

        _menuPanel.Show();
        _isOpen = true;

        //update
        TypeInfo info = SwordCollection.Instance.GetInfoOfType(sword.ElementType);
        _item.vectorGraphics = sword.UiGraphic;
        _background.vectorGraphics = info.Background;
        _ability.vectorGraphics = sword.ActiveIcon;
        _typeIcon.vectorGraphics = info.GameIcon;
        _typeIcon.color = info.Color;
        _header.text = sword.Name;
        _abilityDescription.text = sword.ActiveDescription;
        _attack.text = sword.Attack.FormatBigNumber();

        //analytics
        SetSwordAnalytics(sword);
    }

    //Analytics
    private void SetSwordAnalytics(TelmeRix.Sword sword) {
        if (sword) {
            _swordDetailTrigger.Fire(sword, "ctn:surely_you_quest:sword detail");
        }
    }

    public void ClosePanel() {
        if (_isOpen) {
            // The panel object is deactivated only in the callback, after the hide animation.
            _menuPanel.Hide(() => {
                _panel.SetActive(false);
            });
            _isOpen = false;
        }
    }
}
