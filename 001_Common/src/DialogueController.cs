using Miteza.Analytics;

using UnityEngine;
using UnityEngine.UI;
using Zenject;

using TelmeRix;

public class DialogueController : MonoBehaviour
{
    [SerializeField] private Canvas _canvas;
    [SerializeField] private QuestController _questController;

    [SerializeField] private DialogueCharacterController _leftCharacter;
    [SerializeField] private DialogueCharacterController _rightCharacter;

    [SerializeField] private DialogueBalloon _balloon;

    [SerializeField] private CanvasGroup _disableCanvas;

    [SerializeField] private AudioClip _tapSfx;

    private DialogueBaseController _currentDialogueController;
    [Inject] private QuestDialogueSignal.Trigger _questTrigger;

    public QuestController QuestController => _questController;

    private void Awake()
    {
        // The canvas stays hidden until the first balloon is shown.
        _canvas.enabled = false;
    }

    /// <summary>
    /// Continue with the current DialogController
    /// </summary>
    public void Continue()
    {
        // Requires InitializeController to have run first, otherwise _currentDialogueController is
        // null.
        _currentDialogueController.Continue();
        SoundManager.PlaySfx(_tapSfx, 1);
    }

    /// <summary>
    /// Initialize the Controller in order for it to give us dialogue without putting it in the Dialogue Controller
    /// </summary>
    /// <param name="controller">The controller we are trying to set</param>
    /// <param name="newDialogue"> is this the first time in a dialogue that we are adding a controller. This will trigger an analytics event </param>
    public void InitializeController(DialogueBaseController controller, bool newDialogue = true)
    {
        _currentDialogueController = controller;
        if (newDialogue)
        {
            // Fires the quest dialogue signal only for a new dialogue, not when the controller is
            // replaced mid-dialogue.
            _questTrigger.Fire();
        }
    }

    public void Hide()
    {
        _balloon.Hide();
        _leftCharacter.Hide();
        _rightCharacter.Hide();
    }

    public void DisableCanvas()
    {
        if (_canvas)
        {
            _canvas.enabled = false;
        }

        // Destroys the cached character instances so the next dialogue reloads its prefabs.
        _leftCharacter.ClearCache();
        _rightCharacter.ClearCache();
        TrophyController.Instance.ShowNotifications(true);

        if (_disableCanvas)
        {
            _disableCanvas.alpha = 1;
        }
    }

    public void ShowBalloon(DialogueInfo info)
    {
        _canvas.enabled = true;
        _balloon.Show(info);
        // Only the speaking side is shown; the other side is marked inactive but stays on screen.
        if (info.IsLeft)
        {
            _leftCharacter.Show(info);
            _rightCharacter.SetActiveCharacter(false);
        }
        else
        {
            _rightCharacter.Show(info);
            _leftCharacter.SetActiveCharacter(false);
        }

        if (_disableCanvas)
        {
            _disableCanvas.alpha = 0;
        }

        // The voice clip is looked up by tag under Sounds; a missing clip just means no voice
        // plays.
        if (info.Tag != null)
        {
            AudioClip audioClip = Resources.Load<AudioClip>("Sounds/" + info.Tag);
            if (audioClip != null)
            {
                SoundManager.PlayVoice(Resources.Load<AudioClip>("Sounds/" + info.Tag));
            }
        }
    }

    public DialogueBalloon GetBalloon()
    {
        return _balloon;
    }
}
