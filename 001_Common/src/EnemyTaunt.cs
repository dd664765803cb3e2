/*
 * Shows a speech balloon with a localized taunt above a world position and plays a matching voice
 * line. A single random index from 0 to 3 selects both the localization tag suffix and the clip in
 * the sound group, so the text and audio stay paired. The Animator's "Show" bool controls
 * visibility. ShowTaunt ignores calls while it is set, and HideTaunt clears it.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class EnemyTaunt : MonoBehaviour
{
    #region Unity Properties
    [SerializeField]
    private Camera _camera;
    [SerializeField]
    private RectTransform _canvas;
    [SerializeField]
    private RectTransform _balloon;
    [SerializeField]
    private TMP_Text _textfield;
    [SerializeField]
    private SoundGroup _idleGroup;
    [SerializeField]
    private SoundGroup _ineffectiveGroup;
    [SerializeField]
    private SoundGroup _effectiveGroup;
    #endregion

    private Animator _animator;
    private readonly Int32 showBoolHash = Animator.StringToHash("Show");
    private Dictionary<TauntType, string> tags;

    private void Awake()
    {
        _animator = _balloon.GetComponent<Animator>();
        // The balloon starts inactive, and ShowTaunt activates it.
        _balloon.gameObject.SetActive(false);

        tags = new Dictionary<TauntType, string>();
        tags.Add(TauntType.Growl, "tutorial_encounter_trollblin_idle_");
        tags.Add(TauntType.Ineffective, "tutorial_encounter_trollblin_ineffective_");
        tags.Add(TauntType.Hurt, "tutorial_encounter_trollblin_effective_");
    }

    public void ShowTaunt(Vector3 position, TauntType taunt)
    {
        _balloon.gameObject.SetActive(true);
        // If a taunt is already showing, the new one is dropped and the current text and position
        // stay.
        if (_animator.GetBool(showBoolHash))
        {
            return;
        }

        // The integer Range excludes its upper bound, so the index is 0 to 3. For example, Growl
        // with 2 produces the tag "[tutorial_encounter_trollblin_idle_2]".
        Int32 audioIndex = UnityEngine.Random.Range(0, 4);
        String text = Localizer.Localize("[" + tags[taunt] + audioIndex.ToString() + "]");
        _textfield.text = text;
        
        switch(taunt)
        {
            case TauntType.Growl:
                // Each sound group is optional, and an unassigned group leaves that taunt silent.
                if (_idleGroup) _idleGroup.Play(audioIndex);
                break;
            case TauntType.Ineffective:
                if (_ineffectiveGroup) _ineffectiveGroup.Play(audioIndex);
                break;
            case TauntType.Hurt:
                if (_effectiveGroup) _effectiveGroup.Play(audioIndex);
                break;
        }

        Vector3 worldPoint;
        // The world position is projected to the screen through the camera and then onto the
        // canvas plane. If that projection fails, the balloon keeps its previous position.
        Vector2 screenPoint = RectTransformUtility.WorldToScreenPoint(_camera, position);
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(_canvas, screenPoint, _camera, out worldPoint))
        {
            _balloon.position = worldPoint;
        }

        _animator.SetBool(showBoolHash, true);
    }

    public void HideTaunt()
    {
        _animator.SetBool(showBoolHash, false);
    }
}
