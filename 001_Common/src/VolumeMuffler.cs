using UnityEngine;

/// <summary>
/// Disables audio source when the object is active in the hierarchy
/// </summary>
public class VolumeMuffler : MonoBehaviour
{
    [SerializeField]
    private bool _enableMusic;
    [SerializeField]
    private bool _enableVoice = true;
    [SerializeField]
    private bool _enableSfx = true;

    private bool _defaultMusicMute;
    private bool _defaultVoiceMute;
    private bool _defaultSfxMute;

    /// <summary>
    /// Snapshots the saved preferences, not the live mute state, and restores them on disable.
    /// Music stays muted unless _enableMusic is set, and a channel the player muted stays muted.
    /// </summary>
    private void OnEnable()
    {
        _defaultMusicMute = SoundManager.IsMusicMuted();
        _defaultVoiceMute = SoundManager.IsVoiceMuted();
        _defaultSfxMute = SoundManager.IsSfxMuted();

        SoundManager.MuteMusic(!_enableMusic || _defaultMusicMute);
        SoundManager.MuteSfx(!_enableSfx || _defaultSfxMute);
        SoundManager.MuteVoice(!_enableVoice || _defaultVoiceMute);
    }

    private void OnDisable()
    {
        SoundManager.MuteMusic(_defaultMusicMute);
        SoundManager.MuteSfx(_defaultSfxMute);
        SoundManager.MuteVoice(_defaultVoiceMute);
    }
}
