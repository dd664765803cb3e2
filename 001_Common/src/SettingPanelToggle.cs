using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button that opens the settings panel, or closes it when it is open.
/// </summary>
[RequireComponent(typeof(Button))]
public class SettingPanelToggle : MonoBehaviour
{
    [SerializeField]
    private GameObject _settingsPanel;

    public Button.ButtonClickedEvent OnClick => GetComponent<Button>().onClick;

    public void HandleToggle()
    {
        _settingsPanel.SetActive(!_settingsPanel.activeSelf);
    }
}
