/*
 * Holds per-language font overrides for TextMeshPro texts. When an enabled option for the current
 * language lists a text's current shared material as its original, the text's font asset and
 * material are swapped for that option's replacements.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using TMPro;

public class CustomLanguageFont : ScriptableObject
{
    public List<CustomLanguageOption> Options;

    public void UpdateTextMaterial(TMP_Text text)
    {
        IEnumerable<CustomLanguageOption> languageOptions = Options.Where(option => option.Language == Localizer.CurrentLanguageId);

        if (!languageOptions.Any()) return;

        // Matching goes by shared material, and the first enabled match in list order wins.
        CustomLanguageOption languageOption = languageOptions.FirstOrDefault(option => option.Enabled && option.OriginalMaterial == text.fontSharedMaterial);

        if (languageOption == null) return;

        text.font = languageOption.NewAsset;
        text.fontSharedMaterial = languageOption.NewMaterial;
    }
}

[Serializable]
public class CustomLanguageOption
{
    public string Language;
    public TMP_FontAsset OriginalAsset;
    public Material OriginalMaterial;
    public TMP_FontAsset NewAsset;
    public Material NewMaterial;
    public bool Enabled = true;
}
