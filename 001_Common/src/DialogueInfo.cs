using System;
using UnityEngine;

/// <summary>
/// One line of a dialogue. Character and Emotion are lower case without spaces: the speaker's
/// portrait is the Resources prefab "Dialogue/&lt;Character&gt;/&lt;Emotion&gt;" and the name shown is
/// the tag "[&lt;Character&gt;]". IsLeft puts the speaker on the left. Tag names the voice clip under
/// Resources "Sounds/" (null: no voice), BackgroundLocation the Resources sprite behind the speaker.
/// In a Dialogue asset Text holds the language tag of the line; Localized gives the line as shown.
/// </summary>
[Serializable]
public class DialogueInfo
{
    [SerializeField]
    string _character;

    [SerializeField]
    string _emotion;

    [SerializeField]
    bool _isLeft;

    [SerializeField]
    string _text;

    [SerializeField]
    string _tag;

    [SerializeField]
    string _backgroundLocation;

    public string Character => _character;

    public string Emotion => _emotion;

    public bool IsLeft => _isLeft;

    public string Text => _text;

    public string Tag => _tag;

    public string BackgroundLocation => _backgroundLocation;

    /// <summary>
    /// A copy of the line with its text in the player's language.
    /// </summary>
    public DialogueInfo Localized()
    {
        DialogueInfo shown = (DialogueInfo)MemberwiseClone();
        shown._text = Localizer.Localize(_text);
        return shown;
    }
}
