using UnityEngine;

/// <summary>
/// A dialogue: its lines in the order they are said.
/// </summary>
public class Dialogue : ScriptableObject
{
    [SerializeField]
    DialogueInfo[] _lines = new DialogueInfo[0];

    public DialogueInfo[] Lines => _lines;
}
