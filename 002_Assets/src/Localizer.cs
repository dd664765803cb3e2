/*
 * Holds one table of translated strings for the whole program, loaded from Resources text files
 * under Languages. The first call that needs it picks the language from PlayerPrefs or the system
 * language. SetLanguage then saves the choice, rebuilds the table from the locale file backed by
 * the English one, and raises LanguageChanged. Callers pass tags in square brackets, which GetTag
 * strips before the lookup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Localizer : ScriptableObject
{
    public const string LanguagePrefKey = "Language";

    public const string ENGLISH = "en-US";
    public const string SPANISH = "es-ES";
    public const string ITALIAN = "it-IT";
    public const string PORTUGUESE = "pt-BR";
    public const string POLISH = "po-PL";
    public const string KOREAN = "ko-KR";

    public static event Action<string> LanguageChanged;

    private static Dictionary<string, string> Strings = new Dictionary<string, string>();

    private static string _currentLanguageId = ENGLISH;
    private static string _fallbackLanguageId = ENGLISH;
    private static bool _initialized;

    public static string CurrentLanguageId
    {
        get
        {
            // The first read loads the default language, so callers get the saved or system choice
            // rather than the English initial value.
            if (!_initialized)
            {
                SetLanguage(GetDefaultLanguageId());
            }
            return _currentLanguageId;
        }
    }

    public static string Localize(string tag)
    {
        if (string.IsNullOrEmpty(tag))
        {
            Debug.LogWarning("Can't localize an empty tag");
            return string.Empty;
        }

        // An unknown key gives an empty string rather than the tag.
        return GetString(GetTag(tag));
    }

    public static string Localize(string tag, params object[] args)
    {
        // The localized text is the format string, so "{0}" placeholders in the language file
        // receive args.
        return string.Format(Localize(tag), args);
    }

    public static string LocalizeFile(string fileTag)
    {
        var tag = GetTag(fileTag);
        // The tag names a separate asset, e.g. "[Intro]" in Spanish loads "Languages/es-ES.Intro";
        // GetTag has already loaded the language, so the id here is set.
        var file = Resources.Load<TextAsset>("Languages/" + _currentLanguageId + "." + tag);

        if (file == null)
        {
            Debug.LogError("<color=red>Localizer.LocalizeFile(): can't find lcid '" + _currentLanguageId + "." + tag + "'.</color>");
            // On a missing file the tag itself is returned, brackets included.
            return fileTag;
        }

        return file.text;
    }

    public static void SetLanguage(string languageId, bool triggerEvent = true)
    {
        var previousId = _currentLanguageId;

        _currentLanguageId = languageId;
        // The choice is saved so GetDefaultLanguageId returns it on the next run.
        PlayerPrefs.SetString(LanguagePrefKey, languageId);
        PlayerPrefs.Save();

        var tags = LoadText(_currentLanguageId);

        ParseTags(tags);
        _initialized = true;

        // The event fires only for a real change; the first load compares against the English
        // initial value, so starting in English raises nothing.
        if (triggerEvent && _currentLanguageId != previousId)
        {
            OnLanguageChanged();
        }
    }

    private static string LoadText(string languageId)
    {
        var file = Resources.Load<TextAsset>("Languages/" + languageId);

        if (file == null)
        {
            Debug.LogError("<color=red>Localizer.SetLanguage(): can't find lcid '" + languageId + "'.</color>");
        }

        // A missing file yields empty text, which parses to an empty table.
        return file != null ? file.text : string.Empty;
    }

    public static string GetDefaultLanguageId()
    {
        if (PlayerPrefs.HasKey(LanguagePrefKey))
        {
            return PlayerPrefs.GetString(LanguagePrefKey);
        }

        // System languages without a case here fall back to English.
        switch (Application.systemLanguage)
        {
            case SystemLanguage.English:
                return ENGLISH;
            case SystemLanguage.Spanish:
                return SPANISH;
            case SystemLanguage.Italian:
                return ITALIAN;
            case SystemLanguage.Portuguese:
                return PORTUGUESE;
            case SystemLanguage.Korean:
                return KOREAN;
            case SystemLanguage.Polish:
                return POLISH;
            default:
                return ENGLISH;
        }
    }

    public static bool HasTag(string tag)
    {
        // The tag is read first: reading it may load the language, which replaces the table.
        var key = GetTag(tag);
        return Strings.ContainsKey(key);
    }

    private static string GetString(string tag)
    {
        if (!Strings.ContainsKey(tag))
        {
            return string.Empty;
        }

        return Strings[tag];
    }

    private static string GetTag(string tag)
    {
        if (!_initialized)
        {
            SetLanguage(GetDefaultLanguageId());
        }

        // Example: "[Title]" becomes "Title"; "Title" is logged and used unchanged as the key.
        if (!tag.StartsWith("[") || !tag.EndsWith("]"))
        {
            Debug.LogError("<color=red>Localizer: not a tag '" + tag + "'.</color>");
            return tag;
        }

        return tag.Substring(1, tag.Length - 2);
    }

    private static void OnLanguageChanged()
    {
        if (LanguageChanged != null)
        {
            LanguageChanged(_currentLanguageId);
        }
    }

    private static void ParseTags(string tagsText)
    {
        Strings.Clear();
        var fallbackTags = LoadText(_fallbackLanguageId);

        // Default tags
        if (_currentLanguageId == _fallbackLanguageId)
        {
            // When the current language is English the table is the English file alone, replacing
            // the cleared dictionary object.
            Strings = CreateDictonaryFromText(fallbackTags);
            return;
        }

        // Localized tags
        var fallbackStrings = CreateDictonaryFromText(fallbackTags);
        var localeStrings = CreateDictonaryFromText(tagsText);
        // Only keys listed in the locale file end up in the table. An empty locale value takes the
        // English text instead, where English has one.
        foreach (var pair in localeStrings)
        {
            var locale = localeStrings[pair.Key];
            string fallback;
            if (string.IsNullOrEmpty(locale) && fallbackStrings.TryGetValue(pair.Key, out fallback))
            {
                Strings[pair.Key] = fallback;
            }
            else
            {
                Strings[pair.Key] = locale;
            }
        }
    }

    private static Dictionary<string, string> CreateDictonaryFromText(string text)
    {
        var dict = new Dictionary<string, string>();
        // Each line is "key|value"; text after a second "|" is dropped, and blank lines or lines
        // starting with "//" are skipped.
        var lines = text.Split('\n');

        foreach (var line in lines)
        {
            if(line.StartsWith("//") || line.Trim() == string.Empty)
                continue;
            var parts = line.Split('|');
            // A line without a separator holds no tag.
            if (parts.Length < 2)
                continue;
            var key = parts[0];
            var value = parts[1];
            // On a duplicate key the first value is kept.
            if (dict.ContainsKey(key))
            {
                Debug.LogErrorFormat("Trying to add tag '{0}', but tag was already added!", key);
                continue;
            }
            // A literal backslash-n in the file becomes a real line break.
            dict.Add(key, value.Replace("\\n", "\n"));
        }

        return dict;
    }
}
