/*
 * Shows the active ability's localized title and description on a bar and sets the bar Animator's
 * In or Out trigger. SetInfo only swaps the text, so callers can refresh the bar without replaying
 * the entry animation.
 */
using UnityEngine;

public class AbilityBarAnimation : MonoBehaviour
{
    [SerializeField]
    TextLocalizer _title;

    [SerializeField]
    TextLocalizer _description;

    Animator _animator;

    /// <summary>
    /// Trigger ids are hashed once per instance, so SetTrigger does no string lookup on each call.
    /// </summary>
    int _inHash = Animator.StringToHash("In");
    int _outHash = Animator.StringToHash("Out");

    void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    public void Show(EncounterSword encounterSword)
    {
        TelmeRix.Sword sword = encounterSword.Sword;

        SetInfo(sword.ActiveName, sword.ActiveDescription);

        _animator.SetTrigger(_inHash);
    }

    public void SetInfo(string activeAbility, string activeDescription)
    {
        _title.DynamicText = activeAbility;
        _description.DynamicText = activeDescription;
    }

    public void Hide()
    {
        _animator.SetTrigger(_outHash);
    }
}
