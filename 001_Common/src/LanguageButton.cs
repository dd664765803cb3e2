/*
 * Steps through a fixed list of language ids with next and previous buttons, applying each choice
 * through Localizer.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This behaviour controls the buttons to change the languages
/// </summary>
public class LanguageButton : MonoBehaviour {
    [SerializeField]
    private TMPro.TMP_Text _text;

    [SerializeField]
    private Button _nextButton;

    [SerializeField]
    private Button _prevButton;

    [SerializeField]
    private string[] _languages = new string[] { "en-US", "es-ES", "it-IT", "pt-BR", "po-PL" };

    private int _index;

    void Start() {
        _nextButton.onClick.AddListener(OnNext);
        _prevButton.onClick.AddListener(OnPrevious);

        // Starts from the current language's position; IndexOf gives -1 when that id is not in the
        // list.
        _index = System.Array.IndexOf(_languages, Localizer.CurrentLanguageId);
    }

    private void OnPrevious() {
        _index--;
        ShowLanguage();
    }

    private void OnNext() {
        _index++;
        ShowLanguage();
    }

    private void ShowLanguage() {
        // The index is only incremented or decremented, never wrapped here, and is handed as is to
        // ElementAtCycled.
        string lang = _languages.ElementAtCycled(_index);
        Localizer.SetLanguage(lang, true);
    }
}
