using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// SoundManager Singleton
/// Reponsible for playing music and sfx
/// </summary>
public class SoundManager : MonoBehaviour
{
    [SerializeField]
    private SoundSettings _soundSettings;

    /// <summary>
    /// Set in Awake. Every static method below dereferences it, so calling one before this
    /// component's Awake throws a NullReferenceException.
    /// </summary>
    private static SoundManager _instance;

    /// <summary>
    /// Index into _musicSources of the audible source; CrossFadeMusicInternal flips it 0 → 1 → 0.
    /// </summary>
    private int _activeMusicIndex;
    private AudioSource[] _musicSources;

    private AudioSource _sfxSource;

    private AudioSource _voiceSource;

    /// <summary>
    /// Clip to return to after a temporary track. It is set only when a caller asks to return, and
    /// cleared once the return crossfade starts.
    /// </summary>
    private AudioClip _oldClip;

    private void Awake()
    {
        if (_instance != null)
        {
            throw new System.Exception("Multiple instances of singleton SoundManager.");
        }
        _instance = this;

        // Sources must exist before ApplySavedChanges mutes them.
        GenerateSources();

        // Runs before ApplySavedChanges so the voice key exists when it is read.
        CheckFirstTime();

        ApplySavedChanges();
    }

    /// <summary>
    /// Saved mute keys hold 1 for sound on and 0 for muted. On first launch voice starts on only
    /// for "en-US" and muted for every other language; later launches keep the stored choice.
    /// </summary>
    private void CheckFirstTime()
    {
        if (!PlayerPrefs.HasKey("MutedVoice"))
        {
            if(Localizer.CurrentLanguageId == "en-US")
            {
                PlayerPrefs.SetInt("MutedVoice", 1);
            }
            else
            {
                PlayerPrefs.SetInt("MutedVoice", 0);
            }
            PlayerPrefs.Save();

        }
    }

    /// <summary>
    /// Revieves clip and plays it
    /// </summary>
    /// <param name="musicClip">music clip</param>
    /// <param name="isPlayingOldClipAfter">Returns to previous audio after the clip ends</param>
    public static void PlayMusic(AudioClip musicClip, bool isPlayingOldClipAfter=false)
    {
        if (musicClip == null)
        {
            Debug.LogWarning("PlayMusic()::MusicClip is null");
            return;
        }

        _instance.PlayMusicInternal(musicClip, isPlayingOldClipAfter);
    }

    /// <summary>
    /// Revieves sound and plays it in SfxAudioSource
    /// </summary>
    /// <param name="audioName">Sound name.</param>
    public static void PlaySfx(string audioName, float volumeScale = 1f)
    {
        if (string.IsNullOrEmpty(audioName))
        {
            Debug.LogWarning("PlaySfx()::Given string is null or empty");
            return;
        }

        _instance.PlaySfxInternal(audioName, volumeScale);
    }

    /// <summary>
    /// Revieves sound and plays it in SfxAudioSource
    /// </summary>
    /// <param name="audioClip">Sound clip.</param>
    public static void PlaySfx(AudioClip audioClip, float volumeScale = 1f)
    {
        if (audioClip == null)
        {
            Debug.LogWarning("PlaySfx():: audioclip is null");
            return;
        }

        _instance.PlaySfxInternal(audioClip, volumeScale);
    }

    /// <summary>
    ///  Plays the voice clip
    /// </summary>
    /// <param name="clip">Voice clip</param>
    public static void PlayVoice(AudioClip clip)
    {
        if(clip == null)
        {
            Debug.LogWarning("clip is null");
            return;
        }

        _instance.PlayVoiceInternal(clip);
    }

    /// <summary>
    /// Sets the volume of the given audio mixer in DECIBELS
    /// </summary>
    /// <param name="mixerGroup">Audiomixer to change</param>
    /// <param name="decibel">decibel value</param>
    public static void SetVolume(AudioMixerGroup mixerGroup, float decibel)
    {
        _instance.SetVolumeInternal(mixerGroup, decibel);
    }

    /// <summary>
    /// Fades in over 1 second; the previous clip comes back over the new clip's last second.
    /// </summary>
    public static void CrossFadeMusic(AudioClip audioName)
    {
        CrossFadeMusic(audioName, 1f, true);
    }

    /// <summary>
    /// CrossFade music from current music to given music
    /// </summary>
    /// <param name="audioClip">New audio clip</param>
    /// <param name="duration">Crossfade duration</param>
    /// <param name="keepPlaying">Returns to previous audio after completion</param>
    public static void CrossFadeMusic(AudioClip audioClip, float duration, bool keepPlaying = false)
    {
        if (audioClip == null)
        {
            Debug.LogWarning("CrossFadeMusic():: audioClip is null");
            return;
        }

        _instance.CrossFadeMusicInternal(audioClip, duration, keepPlaying);
    }

    /// <summary>
    /// Mutes all the sources
    /// </summary>
    /// <param name="value">value</param>
    public static void Mute(bool value)
    {
        _instance.MuteInternal(value);
    }

    /// <summary>
    /// Mutes music source. 
    /// </summary>
    /// <param name="value">Maybe true or false</param>
    public static void MuteMusic(bool value)
    {
        _instance.MuteMusicInternal(value);
    }

    /// <summary>
    /// Mutes sfx source.
    /// </summary>
    /// <param name="value">Maybe true or false</param>
    public static void MuteSfx(bool value)
    {
        _instance.MuteSfxInternal(value);
    }

    /// <summary>
    /// Mutes voice source.
    /// </summary>
    /// <param name="value">Maybe true or false</param>
    public static void MuteVoice(bool value)
    {
        _instance.MuteVoiceInternal(value);
    }

    /// <summary>
    /// Mutes all the sources
    /// </summary>
    /// <param name="value">value</param>
    public void MuteInternal(bool value)
    {
        MuteMusicInternal(value);
        MuteSfxInternal(value);
        MuteVoiceInternal(value);
    }

    public void MuteMusicInternal(bool value)
    {
        for (int i = 0; i < _musicSources.Length; i++)
        {
            if(_musicSources[i] != null)
            {
                _musicSources[i].mute  = value;
            }
        }
    }

    /// <summary>
    /// These read the saved preference, not the live source state, so a temporary mute from
    /// VolumeMuffler or an ad does not show here. A missing key counts as 1, meaning not muted.
    /// </summary>
    public static bool IsMusicMuted()
    {
        return PlayerPrefs.GetInt("MutedMusic", 1) == 0;
    }

    public static bool IsSfxMuted()
    {
        return PlayerPrefs.GetInt("MutedSfx", 1) == 0;
    }

    public static bool IsVoiceMuted()
    {
        return PlayerPrefs.GetInt("MutedVoice", 1) == 0;
    }

    /// <summary>
    /// Mutes sfx source.
    /// </summary>
    /// <param name="value">Maybe true or false</param>
    public void MuteSfxInternal(bool value)
    {
        if (_sfxSource != null)
        {
            _sfxSource.mute = value;
        }
    }

    /// <summary>
    /// Mutes voice source.
    /// </summary>
    /// <param name="value">Maybe true or false</param>
    public void MuteVoiceInternal(bool value)
    {
        if (_voiceSource != null)
        {
            _voiceSource.mute = value;
        }
    }

    public static void PauseVoice(bool value)
    {
        _instance.PauseVoiceInternal(value);
    }

    public void PauseVoiceInternal(bool value)
    {
        if (value)
        {
            _voiceSource.Pause();
        }
        else
        {
            _voiceSource.UnPause();
        }
    }

    /// <summary>
    /// Music alternates between two looping sources. The active one fades to 0 while the other gets
    /// the new clip at volume 0 and fades to 1 over the same duration. Asking for the clip already
    /// active does nothing.
    /// </summary>
    public void CrossFadeMusicInternal(AudioClip clip, float duration, bool isReturningToPreviousAudioAfter)
    {
        if (_musicSources[_activeMusicIndex].clip == clip)
        {
            return;
        }

        if (isReturningToPreviousAudioAfter)
        {
            _oldClip = _musicSources[_activeMusicIndex].clip;
        }

        StartCoroutine(
            Temple.AudioExt.FadeVolume(0f, duration, _musicSources[_activeMusicIndex])
            );

        // Moves to the other source, e.g. 0 → 1 → 0 with two sources.
        _activeMusicIndex = ++_activeMusicIndex % _musicSources.Length;

        DoPlayClip(_musicSources[_activeMusicIndex], clip);

        // Starts silent so only the fade raises it; DoPlayClip leaves volume untouched.
        _musicSources[_activeMusicIndex].volume = 0;

        StartCoroutine(
            Temple.AudioExt.FadeVolume(1f, duration, _musicSources[_activeMusicIndex])
        );

        if (isReturningToPreviousAudioAfter)
        {
            StartCoroutine(WaitTillAudioCompleted(_oldClip, clip.length));
        }
    }

    /// <summary>
    /// Waits duration minus 1 second, then crossfades back over 1 second, so the return ends at
    /// duration. With duration at or below 1 there is no positive wait. keepPlaying false keeps the
    /// return from scheduling another return, and a null previousClip only logs a warning.
    /// </summary>
    private IEnumerator WaitTillAudioCompleted(AudioClip previousClip, float duration)
    {
        yield return new WaitForSeconds(duration - 1f); //Wait for the audio to complete

        // crossfade the old audio
        CrossFadeMusic(previousClip, 1f, false);

        _oldClip = null;
    }

    /// <summary>
    /// Internal implementation of PlayMusic
    /// </summary>
    /// <param name="clip">music clip</param>
    public void PlayMusicInternal(AudioClip clip, bool isPlayingOldClipAfter)
    {
        // Switches the active source at once, with no fade.
        if (isPlayingOldClipAfter)
        {
            _oldClip = _musicSources[_activeMusicIndex].clip;
        }

        DoPlayClip(_musicSources[_activeMusicIndex], clip);

        if (isPlayingOldClipAfter)
        {
            // The return crossfade starts 1 second before the clip ends, e.g. at 29 s for a 30 s
            // clip; otherwise the looping source would repeat it.
            StartCoroutine(WaitTillAudioCompleted(_oldClip, clip.length));
        }
    }

    /// <summary>
    /// Sets the volume of the given audio mixer group between -80 ; 20 DECIBELS
    /// </summary>
    /// <param name="mixerGroup">mixer group</param>
    /// <param name="decibel">decibelvalue</param>
    public void SetVolumeInternal(AudioMixerGroup mixerGroup, float decibel)
    {
        // Out-of-range values are logged and clamped, e.g. -100 becomes -80 and 25 becomes 20.
        if(decibel > 20f || decibel < -80f)
        {
            Debug.LogFormat("Setting music volume of {0} decibel cannot be done", decibel);
            decibel = Mathf.Clamp(decibel, -80f, 20f);
        }

        // The mixer must expose a parameter named after the group plus "Volume", e.g. group
        // "Music" needs "MusicVolume".
        mixerGroup.audioMixer.SetFloat(string.Format("{0}Volume", mixerGroup.name), decibel);
    }

    public void PlaySfxInternal(AudioClip clip, float volumeScale = 1)
    {
        DoPlaySfx(clip, volumeScale);
    }

    /// <summary>
    /// Internal implementation of PlaySfx
    /// </summary>
    /// <param name="audioName">Sound name.</param>
    public void PlaySfxInternal(string audioName, float volumeScale = 1f)
    {
        var clip = GetClip(audioName, _soundSettings.SfxClips);
        if (clip == null)
        {
            Debug.LogWarningFormat("PlaySfx():: no sfx clip named {0}", audioName);
            return;
        }

        PlaySfxInternal(clip, volumeScale);
    }

    /// <summary>
    /// clip must not be null; only the static PlayVoice checks it.
    /// </summary>
    public void PlayVoiceInternal(AudioClip clip)
    {
        CheckSettings();

        // Voice clips without preloaded data are loaded on demand, and the previous one is
        // unloaded first so only one keeps its data. If loading fails nothing plays. allowSameClip
        // restarts a line that is already set.
        if (_voiceSource.clip && _voiceSource.clip.preloadAudioData == false)
        {
            _voiceSource.clip.UnloadAudioData();
        }

        if (clip.preloadAudioData == false)
        {
            if (clip.LoadAudioData())
                DoPlayClip(_voiceSource, clip, true);
        }
        else
        {
            DoPlayClip(_voiceSource, clip, true);
        }
    }

    public static float GetVoiceLenght(AudioClip audioClip)
    {
        if (audioClip == null)
        {
            return 0;
        }
        return audioClip.length;
    }

    /// <summary>
    /// Names match exactly and case-sensitively. Null entries are skipped, the first match wins
    /// among duplicates, and null is returned when none matches.
    /// </summary>
    private AudioClip GetClip(string audioName, IList<AudioClip> clipList)
    {
        for (int i = 0; i < clipList.Count; i++)
        {
            if(clipList[i] == null)
            {
                continue;
            }

            if (clipList[i].name.Equals(audioName))
            {
                return clipList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Preloaded clips go through PlayOneShot, so they overlap and honour volumeScale. On-demand
    /// clips replace the source's clip, stopping what it played, and play without volumeScale.
    /// </summary>
    private void DoPlaySfx(AudioClip sfxClip, float volumeScale = 1)
    {
        if(_sfxSource == null)
        {
            Debug.LogWarning("Nou AudioSource found for the sfx");
            return;
        }

        if (sfxClip.preloadAudioData == false)
        {
            if (_sfxSource.clip)
            {
                // A finished on-demand clip replays without reloading. If it is still playing, it
                // is unloaded, reloaded and restarted below.
                if (sfxClip == _sfxSource.clip && !_sfxSource.isPlaying)
                {
                    _sfxSource.Play();
                    return;
                }
                if (_sfxSource.clip.preloadAudioData == false)
                {
                    _sfxSource.clip.UnloadAudioData();
                }
            }
            if (sfxClip.LoadAudioData())
            {
                DoPlayClip(_sfxSource, sfxClip, true);
            }
        }
        else
        {
            _sfxSource.PlayOneShot(sfxClip, volumeScale);
        }
    }

    private void DoPlayClip(AudioSource audioSource, AudioClip audioClip, bool allowSameClip = false)
    {
        // A clip the source already holds is not restarted unless the caller allows it; voice and
        // on-demand sfx pass true.
        if (!allowSameClip && audioClip == audioSource.clip)
        {
            return;
        }
        if(audioClip == null)
        {
            return;
        }
        CheckSettings();
        audioSource.Stop();
        audioSource.clip = audioClip;
        audioSource.Play();
    }

    private void CheckSettings()
    {
    }

    /// <summary>
    /// Clear all existing sources and generates new one from SoundSettings
    /// </summary>
    private void GenerateSources()
    {
        // Creates sources for musics
        _musicSources = new AudioSource[2];

        // Two sources are what crossfading alternates between. Both loop, so music repeats until
        // replaced. All three mixer groups must be assigned in SoundSettings, since
        // CreateAudioSource reads their names.
        for (int i = 0; i < _musicSources.Length; i++)
        {
            _musicSources[i]  = CreateAudioSource(_soundSettings.MusicAudioMixerGroup);
            _musicSources[i].loop = true;
        }

        _sfxSource = CreateAudioSource(_soundSettings.SfxAudioMixerGroup);

        _voiceSource = CreateAudioSource(_soundSettings.VoiceAudioMixerGroup);
    }

    private void ApplySavedChanges()
    {
        // A stored 0 mutes the channel; 1 or a missing key leaves it on.
        MuteMusicInternal(PlayerPrefs.GetInt("MutedMusic", 1) == 0);
        MuteSfxInternal(PlayerPrefs.GetInt("MutedSfx", 1) == 0);
        MuteVoiceInternal(PlayerPrefs.GetInt("MutedVoice", 1) == 0);
    }

    /// <summary>
    /// Created a new GO and assigns it as child of SoundManager then add AudioSource component and assign it to the mixer
    /// </summary>
    private AudioSource CreateAudioSource(AudioMixerGroup audioMixerGroup)
    {
        // Named after the mixer group and parented to the manager so it is destroyed with it.
        // playOnAwake is off so nothing sounds before a clip is chosen.
        var go = new GameObject(audioMixerGroup.name);

        go.transform.SetParent(transform);

        var source = go.AddComponent<AudioSource>();

        source.outputAudioMixerGroup = audioMixerGroup;
        source.playOnAwake = false;
        return source;
    }
}
