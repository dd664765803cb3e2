/*
 * Turns a press and release on this object into a tap, invoking OnClick only when the release
 * comes within half a second and lands less than 0.4 cm from the press point. The distance limit
 * is converted to pixels once, in Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class InteractiveMapElement : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField] private UnityEvent _onClick = new UnityEvent();
    public UnityEvent OnClick { get { return _onClick; } }

    private readonly float _maxTapTime = 0.5f;
    private readonly float _maxMovementOffset = 0.4f;
    
    private float _maxMovementPixels;

    private float _pressDownTime;
    private Vector2 _pressDownPosition;

    void Start()
    {
        // Converts centimetres to pixels. For example, at 160 dpi: round(0.4 * 160 / 2.54) = 25
        // px. A screen that reports no dpi is taken at ResolutionUtils' fallback dpi.
        _maxMovementPixels = ResolutionUtils.CmToPixels(_maxMovementOffset);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        _pressDownTime = Time.time;
        _pressDownPosition = eventData.position;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Both limits are strict and only the press and release points are compared. A drag that
        // leaves and comes back still counts as a tap. At a 25 px limit, 24.9 px fires and 25 px
        // does not.
        if (Time.time < _pressDownTime + _maxTapTime && Vector2.Distance(eventData.position, _pressDownPosition) < _maxMovementPixels)
        {
            if (_onClick != null)
                _onClick.Invoke();
        }
    }
}
