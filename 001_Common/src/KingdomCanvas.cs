/*
 * Routes clicks from four kingdom-screen buttons to their actions. Zoom, collect and equip each
 * lock the whole canvas through a shared processing flag, so only one of them can run. Settings
 * checks the flag but does not set it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class KingdomCanvas : MonoBehaviour
{
    [SerializeField]
    private ToPlayerMenuButton _equipButton;
    [SerializeField]
    private SceneSelect _collectButton;
    [SerializeField]
    private SettingPanelToggle _settingsButton;
    [SerializeField]
    private TextButton _zoomButton;

    private CanvasGroup _canvasGroup;

    private Button _equip;
    private Button _collect;
    private Button _settings;
    private Button _zoom;

    /// <summary>
    /// Set by zoom, collect or equip and never cleared in this class, so after one of them fires
    /// every handler here ignores clicks.
    /// </summary>
    private bool _isProcessing = false;

    [SerializeField, Space(10)]
    private UnityEvent _onZoomOut = new UnityEvent();

    private void Awake()
    {
        _canvasGroup = GetComponent<CanvasGroup>();

        _equipButton.OnClick.AddListener(OnEquip);
        _collectButton.OnClick.AddListener(OnCollect);
        _zoomButton.onClick.AddListener(OnZoom);
        _settingsButton.OnClick.AddListener(OnSettings);
    }

    private void OnSettings()
    {
        if (_isProcessing)
            return;

        // Settings leaves the flag and the canvas untouched, so it can be toggled any number of
        // times until another action locks the canvas.
        _settingsButton.HandleToggle();
    }

    private void OnZoom()
    {
        if (_isProcessing)
            return;

        _isProcessing = true;
        // Disabling the CanvasGroup blocks input to every child control, on top of the flag guard.
        _canvasGroup.interactable = false;

        _onZoomOut.Invoke();
    }

    private void OnCollect()
    {
        if (_isProcessing)
            return;
        _isProcessing = true;
        _canvasGroup.interactable = false;

        _collectButton.Continue();
    }

    private void OnEquip()
    {
        if (_isProcessing)
            return;
        _isProcessing = true;
        _canvasGroup.interactable = false;

        _equipButton.Click();
    }
}
