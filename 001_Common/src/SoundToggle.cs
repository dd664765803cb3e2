/*
 * Binds a SlideToggle to one channel's saved setting. It reads that channel's "Muted" key and sets
 * the toggle silently. On each change it flips the value and mutes the channel through
 * SoundManager, and it saves the value when disabled.
 */
using System;
using UnityEngine;

public class SoundToggle : MonoBehaviour
{
    [SerializeField]
    private AudioMixers _audio;

    private int _soundOn = 1;

    private void Start()
    {
        // For Sfx the key is "MutedSfx"; 1 means sound on and is the default, and 0 means muted.
        _soundOn = PlayerPrefs.GetInt(string.Format("Muted{0}",_audio), 1);

        var toggle = GetComponent<SlideToggle>();

        toggle.Set(_soundOn == 1, false);

        toggle.OnValueChanged.AddListener(OnToggle);
    }

    private void OnDisable()
    {
        PlayerPrefs.SetInt(string.Format("Muted{0}", _audio), _soundOn);
    }

    private void OnToggle(bool value)
    {
        // Flips 1 to 0 or 0 to 1; the value argument is not read.
        _soundOn = Mathf.Abs(_soundOn - 1);

        SetMute();
    }

    private void SetMute()
    {
        switch (_audio)
        {
            case AudioMixers.Music:
                SoundManager.MuteMusic(_soundOn == 0);
                break;
            case AudioMixers.Sfx:
                SoundManager.MuteSfx(_soundOn == 0);
                break;
            case AudioMixers.Voice:
                SoundManager.MuteVoice(_soundOn == 0);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private enum AudioMixers
    {
        Music,
        Sfx,
        Voice
    }
}
