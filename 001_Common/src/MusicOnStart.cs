/*
 * Cross-fades the background music to the assigned clip over two seconds on Start, and does
 * nothing when no clip is set.
 */
using UnityEngine;

public class MusicOnStart : MonoBehaviour
{
    [SerializeField]
    private AudioClip _musicClip; 

    public AudioClip musicClip
    {
        get
        {
            return this._musicClip;
        }
    }

    // Use this for initialization
    void Start()
    {
        if (this._musicClip)
        {
            SoundManager.CrossFadeMusic(this._musicClip, 2f);
        }
    }
}
