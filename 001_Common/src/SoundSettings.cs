using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// AudioSettings Scriptable Object
/// Holds the audioclips and audio mixergroups
/// These informations will loaded by SoundManager and create AudioSources
/// </summary>
public class SoundSettings : ScriptableObject
{
    [SerializeField]
    private AudioMixerGroup _musicMixer;
    [SerializeField]
    private AudioMixerGroup _voiceMixer;
    [SerializeField]
    private AudioMixerGroup _sfxMixer;

    /// <summary>
    /// SoundManager.PlaySfx(string) looks these up by exact clip name and skips null entries.
    /// </summary>
    [SerializeField]
    private AudioClip[] _sfxClips;

    public AudioMixerGroup MusicAudioMixerGroup
    {
        get { return _musicMixer; }
    }

    public AudioMixerGroup SfxAudioMixerGroup
    {
        get { return _sfxMixer; }
    }

    public AudioClip[] SfxClips
    {
        get { return _sfxClips; }
    }

    public string[] SfxNames
    {
        get { return GetNames(_sfxClips); }
    }

    public AudioMixerGroup VoiceAudioMixerGroup
    {
        get { return _voiceMixer; }
    }

    /// <summary>
    /// Helper method for naming the clips
    /// </summary>
    private string[] GetNames(AudioClip[] clips)
    {
        // Every entry must be non-null here, unlike the lookup in SoundManager; a null clip
        // throws.
        var names = new string[clips.Length];

        for (int i = 0; i < clips.Length; i++)
        {
            names[i] = clips[i].name;
        }

        return names;
    }
}
