using System;
using System.Collections;
using TelmeRix;
using UnityEngine;

/// <summary>
/// The dialogue at a story quest. When the player reaches the story quest, the dialogue that
/// StoryQuests holds for the player's story index is shown line by line through the
/// DialogueController, whose Continue (the player's tap) moves on; after the last line the
/// dialogue hides and the quest's encounter starts. A story quest without a dialogue starts its
/// encounter at once.
/// </summary>
public class DialogueQuestController : DialogueBaseController
{
    /// <summary>
    /// Lets the balloon and the characters play their hide animations before the canvas goes.
    /// </summary>
    private const float HideDuration = 0.5f;

    [SerializeField]
    private DialogueController _dialogueController;

    [SerializeField]
    private StoryQuests _storyQuests;

    private Dialogue _dialogue;
    private int _line;

    public void Show()
    {
        _dialogue = _storyQuests.GetDialogue(Player.Instance.StoryIndex);
        if (_dialogue == null || _dialogue.Lines.Length == 0)
        {
            _dialogue = null;
            _dialogueController.QuestController.StartEncounter();
            return;
        }

        _line = 0;
        _dialogueController.InitializeController(this);
        _dialogueController.ShowBalloon(_dialogue.Lines[_line].Localized());
    }

    public override void Continue()
    {
        if (_dialogue == null)
        {
            return;
        }

        _line++;
        if (_line < _dialogue.Lines.Length)
        {
            _dialogueController.ShowBalloon(_dialogue.Lines[_line].Localized());
        }
        else
        {
            Complete();
        }
    }

    /// <summary>
    /// Ends the dialogue, also before its last line; taps after that are ignored.
    /// </summary>
    public override void Complete()
    {
        if (_dialogue == null)
        {
            return;
        }

        _dialogue = null;
        _dialogueController.Hide();
        StartCoroutine(WaitAndDo(HideDuration, EndDialogue));
    }

    private void EndDialogue()
    {
        _dialogueController.DisableCanvas();
        _dialogueController.QuestController.StartEncounter();
    }

    private static IEnumerator WaitAndDo(float duration, Action callback)
    {
        yield return Yielders.Wait(duration);
        callback.Invoke();
    }
}
