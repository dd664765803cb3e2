/*
 * Drives a full-screen ability backdrop. Show plays every particle system, children included, and
 * makes the background sprite opaque and visible. Hide stops the particles and starts a coroutine
 * that fades the sprite's alpha out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AbilityBackgroundAnimation : MonoBehaviour
{
    [SerializeField]
    GameObject _screen;

    [SerializeField]
    ParticleSystem[] _particles;

    [SerializeField]
    SpriteRenderer _background;

    void Awake()
    {
        _screen.SetActive(true);
        // The background starts hidden, so it appears only when Show is called.
        _background.gameObject.SetActive(false);
    }

    public void Show()
    {
        for (int i = 0; i < _particles.Length; i++)
        {
            _particles[i].Play(true);
        }

        _background.color = Color.white;
        _background.gameObject.SetActive(true);
    }

    public void Hide()
    {
        for (int i = 0; i < _particles.Length; i++)
        {
            _particles[i].Stop(true);
        }

        StartCoroutine(FadeBackground());
    }

    IEnumerator FadeBackground()
    {
        Color color = _background.color;

        while (color.a > 0f)
        {
            // Alpha drops by 2 per second, so from 1 it reaches 0 in about half a second; the
            // sprite's GameObject stays active after the fade.
            color.a -= Time.deltaTime * 2f;
            _background.color = color;

            yield return null;
        }
    }
}
