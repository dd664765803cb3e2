/*
 * Puts localized text into a TextMeshPro component, either from a tag looked up through the
 * Localizer or as text set by code. Tagged static texts localize on Start and again on every
 * language change. Each lookup resets the text to its authored font and material before the
 * CustomLanguageFont override is applied. Dynamic texts skip the Start lookup and get their font
 * override whenever DynamicText is assigned.
 */
using UnityEngine;
using TelmeRix;
using System;


using TMPro;

public class TextLocalizer : MonoBehaviour
{
    [SerializeField]
    bool _dynamic = false;

    /// <summary>
    /// [UNSET] marks a missing tag; Localize() will not look it up.
    /// </summary>
    [SerializeField]
    string _tag = "[UNSET]";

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
        if (!_tag.Equals("[UNSET]") && !_dynamic)
        {
            Localize();
        }

        // The subscription covers dynamic texts too; their tagged text, if any, is rebuilt on a
        // language change.
        Localizer.LanguageChanged += OnLanguageChanged;
    }

    void OnDestroy()
    {
        Localizer.LanguageChanged -= OnLanguageChanged;
    }

    public string Tag
    {
        get
        {
            return _tag;
        }
        set
        {
            _tag = value;
        }
    }

    /// <summary>
    /// Sets text without touching fonts, unlike DynamicText.
    /// </summary>
    public string Text
    {
        get
        {
            return _tmpText.text;
        }
        set
        {
            _tmpText.text = value;
        }
    }

    public string DynamicText
    {
        get
        {
            return _tmpText.text;
        }
        set
        {
            _tmpText.text = value;

            // Applies the override to the current material directly, without the reset to the
            // authored font that SetFonts does first.
            TelmeRix.AppController.Instance.CustomLanguageFont.UpdateTextMaterial(_tmpText);
        }
    }


    public void LocalizeTag(string loctag)
    {
        _tag = loctag;
        Localize();
    }

    public void Localize()
    {
        // A dynamic text with an unset tag keeps the text its code gave it.
        if (_tag.Equals("[UNSET]"))
        {
            if (!_dynamic)
                Debug.LogWarning("[UNSET] object has not set a localisation tag", gameObject);
            return;
        }
        if(_tmpText)
        {
            _tmpText.text = Localizer.Localize(_tag);
            SetFonts();
        }
    }

    /// <summary>
    /// Fills the tag's text with the given arguments; the unset-tag check in Localize() is not
    /// applied here.
    /// </summary>
    public void Localize(params object[] args)
    {
        if (_tmpText)
        {
            _tmpText.text = Localizer.Localize(_tag,args);
            SetFonts();
        }

    }

    void SetFonts()
    {
        // Reset before the override so matching always starts from the authored material, not an
        // earlier language's replacement.
        if (_tmpText.font != _fontAsset)
        {
            _tmpText.font = _fontAsset;
            _tmpText.fontSharedMaterial = _material;
        }

        TelmeRix.AppController.Instance.CustomLanguageFont.UpdateTextMaterial(_tmpText);
    }

    void OnLanguageChanged(string language)
    {
        Localize();
    }
}
