/*
 * Plays the assigned voice clip once, when the object starts.
 */
using UnityEngine;

public class VoiceOnStart : MonoBehaviour
{
    [SerializeField]
    private AudioClip _audioClip;

    private void Start()
    {
        SoundManager.PlayVoice(_audioClip);
    }
}
