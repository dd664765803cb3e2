using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// On/off switch whose handle slides between an off and an on position. A tap flips it and raises
/// OnValueChanged with the new value; Set changes it from code without raising the event.
/// </summary>
public class SlideToggle : MonoBehaviour, IPointerClickHandler
{
    [Serializable]
    public class ToggleEvent : UnityEvent<bool> { }

    [SerializeField]
    private RectTransform _handle;
    [SerializeField]
    private Vector2 _offPosition;
    [SerializeField]
    private Vector2 _onPosition;
    [SerializeField]
    private float _slideDuration = 0.15f;
    [SerializeField]
    private ToggleEvent _onValueChanged = new ToggleEvent();

    private bool _isOn;
    private Coroutine _slideRoutine;

    public ToggleEvent OnValueChanged
    {
        get { return _onValueChanged; }
    }

    /// <summary>
    /// Without animate the handle jumps to its place, e.g. to show a saved value as a screen opens.
    /// </summary>
    public void Set(bool isOn, bool animate)
    {
        _isOn = isOn;

        if (_slideRoutine != null)
        {
            StopCoroutine(_slideRoutine);
            _slideRoutine = null;
        }

        Vector2 target = _isOn ? _onPosition : _offPosition;
        if (animate && gameObject.activeInHierarchy)
        {
            _slideRoutine = StartCoroutine(Slide(target));
        }
        else
        {
            _handle.anchoredPosition = target;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Set(!_isOn, true);
        _onValueChanged.Invoke(_isOn);
    }

    private IEnumerator Slide(Vector2 target)
    {
        Vector2 start = _handle.anchoredPosition;
        float timer = 0f;

        while (timer < _slideDuration)
        {
            timer += Time.unscaledDeltaTime;
            _handle.anchoredPosition = Vector2.Lerp(start, target, timer / _slideDuration);
            yield return null;
        }

        _handle.anchoredPosition = target;
        _slideRoutine = null;
    }
}
