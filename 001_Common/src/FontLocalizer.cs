/*
 * Keeps a TextMeshPro text's font in step with the language. Awake records the authored font and
 * material. On Start and on every language change, the text is reset to that pair, then the shared
 * CustomLanguageFont applies any override for the current language.
 */
using UnityEngine;
using TelmeRix;


using TMPro;

public class FontLocalizer : MonoBehaviour
{
    TMP_Text _tmpText;

    TMP_FontAsset _fontAsset;
    Material _material;

    void Awake()
    {

        _tmpText = GetComponent<TMP_Text>();
        
        if (_tmpText)
        {
            _fontAsset = _tmpText.font;
            _material = _tmpText.fontSharedMaterial;
        }
    }

    // Use this for initialization
    void Start()
    {
        SetFonts();
        Localizer.LanguageChanged += OnLanguageChanged;
    }

    void OnDestroy()
    {
        Localizer.LanguageChanged -= OnLanguageChanged;
    }

    void OnLanguageChanged(string language)
    {
        SetFonts();
    }

    void SetFonts()
    {
        // The reset is needed because override matching looks for the authored material; without
        // it, a second language switch would compare against the previous override's material.
        if (_tmpText.font != _fontAsset)
        {
           _tmpText.font = _fontAsset;
           _tmpText.fontSharedMaterial = _material;
        }

        TelmeRix.AppController.Instance.CustomLanguageFont.UpdateTextMaterial(_tmpText);
    }
}
