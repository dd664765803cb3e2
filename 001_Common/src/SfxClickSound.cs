/*
 * Plays a click sound when the object's Button is clicked. Without a Button, it plays whenever the
 * object's Toggle changes value, whether on or off.
 */
using UnityEngine;
using UnityEngine.UI;

public class SfxClickSound : MonoBehaviour
{
    [SerializeField]
    private string _sfxName;

    [SerializeField]
    private AudioClip _sfxClip;

    void Awake()
    {
        var button = GetComponent<Button>();
        if (button)
        {
            button.onClick.AddListener(Click);
        }
        else
        {
            var toggle = GetComponent<Toggle>();
            if (toggle)
            {
                toggle.onValueChanged.AddListener(ToggleClick);
            }
        }
    }

    private void Click()
    {
        // An assigned clip takes precedence, and the name is used only when no clip is set.
        if (_sfxClip == null)
        {
            SoundManager.PlaySfx(_sfxName);
        }
        else
        {
            SoundManager.PlaySfx(_sfxClip);
        }
    }

    private void ToggleClick(bool value)
    {
        Click();
    }
}
