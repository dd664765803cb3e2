/*
 * A reusable asset holding a list of clips that plays one clip per call, in order or at random, on
 * the chosen sound manager channel. Music cross-fades.
 */
using UnityEngine;

[CreateAssetMenu]
public class SoundGroup : ScriptableObject
{
    [SerializeField]
    private AudioClip[] _clips;
    /// <summary>
    /// Not serialized, so the play order restarts at 0 whenever the asset loads, and every user of
    /// the asset shares it.
    /// </summary>
    private int _playIndex = 0;

    [SerializeField]
    private AudioGroup _audioGroup = AudioGroup.Sfx;
    [SerializeField]
    private PlayStyle _playStyle = PlayStyle.Random;

    public void Play()
    {
        if (_clips.Length == 0)
        {
            // Playing nothing
            return;
        }

        switch (_playStyle)
        {
            case PlayStyle.Linear:
                PlayLinear();
                break;
            case PlayStyle.Random:
                PlayRandom();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The number must be a valid index: it has no bounds check, and the play style is ignored.
    /// </summary>
    public void Play(int number)
    {
        PlaySound(_clips[number]);
    }

    private void PlayLinear()
    {
        if (_clips[_playIndex] == null)
        {
            Debug.LogErrorFormat("index {0} of the clips in {1} is null and cannot play", _playIndex, name);
            // Moves on, so the next call plays the next clip.
            _playIndex = (int)Mathf.Repeat(_playIndex + 1, _clips.Length);
            return;
        }

        // Example of the wrap below: with 3 clips, index 2 becomes Mathf.Repeat(3, 3) = 0.
        PlaySound(_clips[_playIndex]);

        // Prepare for next time this is called
        _playIndex = (int)Mathf.Repeat(_playIndex + 1, _clips.Length);
    }

    private void PlayRandom()
    {
        PlaySound(_clips.PickElement());
    }

    private void PlaySound(AudioClip clip)
    {
        switch (_audioGroup)
        {
            case AudioGroup.Music:
                SoundManager.CrossFadeMusic(clip);
                break;
            case AudioGroup.Sfx:
                SoundManager.PlaySfx(clip);
                break;
            case AudioGroup.Voice:
                SoundManager.PlayVoice(clip);
                break;
            default:
                break;
        }
    }
}
