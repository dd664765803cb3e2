using UnityEngine;

/// <summary>
/// The dialogues of the story quests, by story index: what the heroes say at the story quest
/// before its encounter.
/// </summary>
public class StoryQuests : ScriptableObject
{
    [SerializeField]
    Dialogue[] _dialogues = new Dialogue[0];

    /// <summary>
    /// The dialogue of the story quest at this story index; null when it has none.
    /// </summary>
    public Dialogue GetDialogue(int storyIndex)
    {
        return storyIndex >= 0 && storyIndex < _dialogues.Length ? _dialogues[storyIndex] : null;
    }
}
