using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// This script makes a carouselitem clickable and makes it slide to the center.
/// </summary>
public class CarouselItemClick : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IPointerDownHandler
{
    private Carousel _carousel;
    private bool _isClickable = true;

    /// <summary>
    /// Attach the carousel to work on.
    /// </summary>
    public void SetCarousel(Carousel carousel)
    {
        _carousel = carousel;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // A press that turned into a drag is not treated as a tap. OnPointerDown resets this flag
        // for the next press.
        if (!_isClickable)
            return;

        if (_carousel)
            _carousel.OnClickSelect(transform as RectTransform);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        _isClickable = false;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        _isClickable = true;
    }
}
