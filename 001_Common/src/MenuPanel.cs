using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A popup panel of a menu: Show activates it and fades it in from hidden, Hide fades it out and then calls
/// back, so the caller decides what happens once it is out of sight. A Show or Hide during a fade
/// takes over from where the fade is.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class MenuPanel : MonoBehaviour
{
    [SerializeField]
    private float _fadeDuration = 0.2f;

    private CanvasGroup _canvasGroup;

    private void Awake()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
    }

    public void Show()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
            _canvasGroup.alpha = 0f;
        }
        StopAllCoroutines();
        StartCoroutine(Fade(1f, null));
    }

    /// <summary>
    /// The panel stops taking input at once; onHidden runs when it has faded out.
    /// </summary>
    public void Hide(Action onHidden)
    {
        StopAllCoroutines();
        StartCoroutine(Fade(0f, onHidden));
    }

    private IEnumerator Fade(float target, Action onDone)
    {
        _canvasGroup.interactable = target > 0f;
        _canvasGroup.blocksRaycasts = target > 0f;

        float start = _canvasGroup.alpha;
        float timer = 0f;
        while (timer < _fadeDuration)
        {
            timer += Time.deltaTime;
            _canvasGroup.alpha = Mathf.Lerp(start, target, timer / _fadeDuration);
            yield return null;
        }

        _canvasGroup.alpha = target;
        if (onDone != null)
        {
            onDone();
        }
    }
}
