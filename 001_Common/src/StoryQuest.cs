using UnityEngine;

/// <summary>
/// The battle of a story quest, at the story index it belongs to: a set wave, where each slot's
/// enemy is one of the slot's enemies, or one from one of its groups, and whether the enemies pop
/// in as they appear or stand there at once.
/// </summary>
public class StoryQuest : ScriptableObject
{
    [SerializeField]
    private int _storyIndex;

    [SerializeField]
    private bool _enemiesPopIn = true;

    [SerializeField, Tooltip("One for each spawn slot, in slot order; an empty slot stays empty")]
    private Slot[] _slots;

    public int StoryIndex
    {
        get { return _storyIndex; }
    }

    public bool EnemiesPopIn
    {
        get { return _enemiesPopIn; }
    }

    public Slot[] Slots
    {
        get { return _slots; }
    }
}
