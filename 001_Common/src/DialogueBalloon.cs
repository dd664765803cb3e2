/*
 * Drives one speech balloon. Show stores the text and pointer side, then either plays Show the
 * first time, plays Wobble when the speaker changes, or refreshes in place for the same speaker.
 * UpdateBalloon writes the stored text, the localized bracketed name and the matching pointer to
 * the UI. Hide plays its trigger only while shown.
 */
using TelmeRix;

using UnityEngine;

public class DialogueBalloon : MonoBehaviour
{
    [SerializeField] private TMPro.TMP_Text _text;
    [SerializeField] private Animator _animator;
    [SerializeField] private GameObject _leftPointer;
    [SerializeField] private GameObject _rightPointer;
    [SerializeField] private TMPro.TMP_Text _leftName;
    [SerializeField] private TMPro.TMP_Text _rightName;

    private bool _isShown = false;
    private string _characterName;
    private string _balloonText;
    private bool _isLeftPointer;

    public void Show(DialogueInfo info)
    {
        Show(info.Text, info.Character, info.IsLeft);
    }

    public void UpdateBalloon()
    {
        _text.text = _balloonText;
        if (_isLeftPointer)
        {
            // Only the name label on the pointer side is written, so the other label keeps its
            // previous text.
            _leftName.text = Localizer.Localize($"[{_characterName}]");
        }
        else
        {
            _rightName.text = Localizer.Localize($"[{_characterName}]");
        }
        
        _rightPointer.SetActive(!_isLeftPointer);
        _leftPointer.SetActive(_isLeftPointer);
    }

    public void Show(string text, string characterName, bool leftPointer = true)
    {
        _balloonText = text;
        _isLeftPointer = leftPointer;

        if (!_isShown)
        {
            _characterName = characterName;
            UpdateBalloon();

            _isShown = true;
            _animator.SetTrigger("Show");
        }
        else if (_characterName != characterName)
        {
            // On a speaker change the new text and name are stored but not written to the UI here.
            // They appear the next time UpdateBalloon is called.
            _animator.SetTrigger("Wobble");
            _characterName = characterName;
        }
        else
        {
            UpdateBalloon();
        }
    }

    public void Hide()
    {
        if (_isShown)
        {
            _isShown = false;
            _animator.SetTrigger("Hide");
        }
    }
}
