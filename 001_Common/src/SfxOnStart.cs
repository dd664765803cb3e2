/*
 * Plays the assigned clip once as a sound effect, on Start.
 */
using UnityEngine;

public class SfxOnStart : MonoBehaviour
{
    [SerializeField]
    private AudioClip _audioClip; 

    // Use this for initialization
    void Start()
    {
        SoundManager.PlaySfx(_audioClip);
    }
}
