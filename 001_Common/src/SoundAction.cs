/*
 * Plays an optional clip on Start, on enable and on disable. Each clip goes to the sound effect,
 * voice or music channel chosen in the Inspector, and a missing clip plays nothing.
 */
using UnityEngine;

public class SoundAction : MonoBehaviour
{
    private enum SoundType { Sfx, Voice, Music }

    [SerializeField]
    private AudioClip _startClip;
    [SerializeField]
    private AudioClip _enableClip;
    [SerializeField]
    private AudioClip _disableClip;

    [Header("Start")]
    [SerializeField]
    private SoundType _startType = SoundType.Voice;
    [Header("OnEnable")]
    [SerializeField]
    private SoundType _enableType = SoundType.Voice;
    [Header("OnDisable")]
    [SerializeField]
    private SoundType _disableType = SoundType.Voice;

    // Use this for initialization
    void Start()
    {
        PlaySound(_startType, _startClip);
    }
    
    /// <summary>
    /// Unity calls OnEnable before Start, so on first activation the enable clip plays before the
    /// start clip, and it plays again on each re-enable.
    /// </summary>
    void OnEnable()
    {
        PlaySound(_enableType, _enableClip);
    }

    void OnDisable()
    {
        PlaySound(_disableType, _disableClip);
    }

    private void PlaySound(SoundType type, AudioClip clip)
    {
        if (clip != null)
        {
            switch (type)
            {
                case SoundType.Sfx:
                    SoundManager.PlaySfx(clip);
                    break;
                case SoundType.Voice:
                    SoundManager.PlayVoice(clip);
                    break;
                case SoundType.Music:
                    // Music uses PlayMusic here, not the cross-fade that SoundGroup uses.
                    SoundManager.PlayMusic(clip);
                    break;
                default:
                    break;
            }
        }
    }
}
