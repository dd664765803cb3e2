/*
 * Scrolls a row of UI children horizontally by pointer drag, with optional inertia, snapping to
 * whole multiples of _spacing, and either clamping between the first and last child or looping
 * them endlessly. The content position is split into _rawPosition, the committed value, and
 * _rawDelta, the live offset of the current drag from its start point. OnBeginDrag, OnDrag and
 * OnEndDrag are expected in that order, and OnEndDrag or the end of AutoDrag folds the delta into
 * _rawPosition. SetContentAnchoredPosition is the one place that writes the content: it snaps,
 * clamps, then lets UpdateItems wrap children around, and it does nothing until Initialize has
 * succeeded. LateUpdate applies inertia each frame and gives every CarouselItem its distance from
 * the view's origin.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TelmeRix;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Creates an infinite looping carousel effect for content swiping operations.
/// </summary>
public class Carousel : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler
{
    #region Serialized Data

    [SerializeField]
    protected RectTransform _content;

    [SerializeField]
    private bool _useSnap = true;

    /// <summary>
    /// Distance in content units on either side of a snap point within which the content jumps onto
    /// it; see DoesSnap.
    /// </summary>
    [SerializeField]
    private float _snapThreshold = 40f;

    [SerializeField]
    private bool _inertia = true;

    /// <summary>
    /// Share of the inertia velocity kept after one second, since LateUpdate multiplies by this
    /// rate raised to the frame time: at 0.05, a 1000 units per second fling is down to 50 a second
    /// later.
    /// </summary>
    [SerializeField]
    private float _decelerationRate = 0.05f;

    [SerializeField]
    private BoxCollider2D _boxBlocker;

    [SerializeField]
    private GameObject _buttonBlocker;

    #endregion

    #region Global Scope Variables

    private RectTransform _viewRect;

    /// <summary>
    /// Committed content position. It is never rounded to snap points, so the content shown can
    /// differ from it while snapped.
    /// </summary>
    private Vector2 _rawPosition;
    /// <summary>
    /// Offset of the current drag or AutoDrag from its start, added to _rawPosition until the drag
    /// ends.
    /// </summary>
    private Vector2 _rawDelta;
    private Vector2 _pointerStartPosition;
    /// <summary>
    /// Total position at the end of the previous LateUpdate, used to measure drag velocity.
    /// </summary>
    private Vector2 _previousPosition = Vector2.zero;

    private float _velocity;

    private bool _isInitialized;
    private bool _isSnapped;
    private bool _isDragging;
    protected bool _isDraggingItem;
    /// <summary>
    /// Set by Initialize; when true the children wrap around instead of the content being clamped.
    /// </summary>
    private bool _isRepeating;

    private float _spacing;

    /// <summary>
    /// Number of whole _spacing steps the content has scrolled towards negative x, as last applied
    /// by UpdateItems; the children have been wrapped to match it.
    /// </summary>
    protected int _offset;

    // Clamping our content between this top and bottom variable
    private float _minClamp;
    /// <summary>
    /// With children at x 0, 300 and 600, _minClamp is 0 and _maxClamp is -600, so content x stays
    /// within [-600, 0] and each child in turn can sit at the view's origin.
    /// </summary>
    private float _maxClamp;

    /// <summary>
    /// Original children in the carousel
    /// </summary>
    protected List<CarouselItem> _carouselItems;

    #endregion

    #region Unity Methods

    protected virtual void Awake()
    {
        _viewRect = transform as RectTransform;
    }

    protected virtual void LateUpdate()
    {
        if (_content == null)
        {
            return;
        }


        // Inertia only runs after release and stops once the velocity is near zero.
        if (!_isDragging && Math.Abs(_velocity) > 0.001f && _inertia)
        {
            var newPosition = _rawPosition;
            var tempVelocity = _velocity;
            _velocity *= Mathf.Pow(_decelerationRate, Time.deltaTime);

            if (_useSnap)
            {
                // When not snapped, slow motion is held at 250 units per second in the same
                // direction, so the content keeps gliding until SetContentAnchoredPosition lands
                // it in a snap zone and OnSnap sets _isSnapped; from then on, any speed under 300
                // ends the slide.
                if (_isSnapped && Mathf.Abs(_velocity) < 300f)
                {
                    _velocity = 0f;
                }

                if (!_isSnapped && Mathf.Abs(_velocity) < 250f)
                {
                    _velocity = Mathf.Sign(tempVelocity) * 250f;
                }
            }
            else
            {
                if (Mathf.Abs(_velocity) < 1)
                {
                    _velocity = 0f;
                }
            }

            newPosition.x += _velocity * Time.deltaTime;
            // Clamped like a drag's end, so the raw position never drifts past the limits.
            if (!_isRepeating)
            {
                newPosition.x = Mathf.Clamp(newPosition.x, _maxClamp, _minClamp);
            }

            // A velocity zeroed by a snap stop leaves the content where the snap put it.
            if (Math.Abs(_velocity) > 0.001f)
            {
                _rawPosition = newPosition;
                SetContentAnchoredPosition();
            }
        }

        if (_isDragging && _inertia)
        {
            // Speed of the finger this frame, smoothed: moving 20 units in 0.02 s reads as 1000
            // units per second, and Lerp with factor 0.2 blends it into the old value.
            float newVelocity = (_rawPosition.x + _rawDelta.x - _previousPosition.x) / Time.deltaTime;
            _velocity = Mathf.Lerp(_velocity, newVelocity, Time.deltaTime * 10f);
        }

        UpdateChildren();

        // Stored after the velocity estimate so the next frame measures against this one.
        _previousPosition = _rawPosition + _rawDelta;
    }

    #endregion

    #region Dragging Logic

    /// <summary>
    /// Raises the begin drag event.
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public void OnBeginDrag(PointerEventData eventData)
    {
        _pointerStartPosition = Vector2.zero;
        // The start point is in the view's local space, the same space OnDrag measures in, so
        // their difference is the drag offset.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_viewRect, eventData.position, eventData.pressEventCamera, out _pointerStartPosition);

        _isDragging = true;

        // Both blockers stay off for the length of the drag and are switched back on in OnEndDrag.
        if (_boxBlocker)
            _boxBlocker.enabled = false;

        if (_buttonBlocker)
            _buttonBlocker.SetActive(false);
    }


    /// <summary>
    /// Raises the drag event.
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public void OnDrag(PointerEventData eventData)
    {
        Vector2 localPointerPosition;

        // If the pointer cannot be mapped into the view, the previous offset is kept.
        if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(_viewRect, eventData.position, eventData.pressEventCamera, out localPointerPosition))
        {
            return;
        }

        Vector2 positionDelta = localPointerPosition - _pointerStartPosition;
        // The offset is measured from the drag's start, not from the last event, so it replaces
        // _rawDelta rather than adding to it.
        _rawDelta = positionDelta;


        SetContentAnchoredPosition();
    }


    /// <summary>
    /// Raises the end drag event.
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public void OnEndDrag(PointerEventData eventData)
    {
        //Commit new position
        _rawPosition += _rawDelta;
        // Cleared so the delta is not counted a second time on the next position update.
        _rawDelta.x = 0;
        //Clamp this position if not repeating
        if (!_isRepeating)
        {
            // Clamping the committed value keeps a drag past either end from storing the
            // overshoot.
            _rawPosition.x = Mathf.Clamp(_rawPosition.x, _maxClamp, _minClamp);
        }

        _isDragging = false;


        // Restores the other items' transparency after an item drag hid them.
        if (_isDraggingItem)
        {
            OnEndDragItem();
        }


        if (_boxBlocker)
            _boxBlocker.enabled = true;

        if (_buttonBlocker)
            _buttonBlocker.SetActive(true);
    }

    /// <summary>
    /// Slides the carousel between a distance over time.
    /// </summary>
    public void OnClickSelect(RectTransform item)
    {
        // A tap while the carousel is dragged or still sliding does nothing.
        if (_isDragging)
            return;

        // Content x plus item x is where the item sits in the view: an item at 600 in content at
        // -300 gives 300, and AutoDrag then moves the content by -300 so that item reaches 0.
        float delta = _content.anchoredPosition.x + item.anchoredPosition.x;

        if (Mathf.Abs(delta) <= 1)
            return;

        StartCoroutine(AutoDrag(delta));
    }

    /// <summary>
    /// Acts as a drag driven by time: _rawDelta goes from zero to -distance at 2000 units per
    /// second, so 300 units take 0.15 s. _isDragging stays set meanwhile, so taps are ignored and
    /// LateUpdate treats the slide as a drag.
    /// </summary>
    private IEnumerator AutoDrag(float distance)
    {
        Vector2 currentDelta = Vector2.zero;
        Vector2 targetDelta = new Vector2(-distance, 0);

        _isDragging = true;

        float timer = 0f;
        float duration = (Mathf.Abs(distance) / 2000f);

        while (timer < duration)
        {
            timer += Time.deltaTime;

            // Lerp clamps its factor to 1, so the last frame cannot overshoot the target.
            _rawDelta = Vector2.Lerp(currentDelta, targetDelta, (timer / duration));

            SetContentAnchoredPosition();

            yield return null;
        }

        // LateUpdate measured a velocity during the slide; clearing it stops inertia from carrying
        // the content further.
        _velocity = 0;
        _rawDelta = targetDelta;
        SetContentAnchoredPosition();

        //Commit new position
        _rawPosition += _rawDelta;
        _rawDelta.x = 0;
        //Clamp this position if not repeating
        if (!_isRepeating)
        {
            _rawPosition.x = Mathf.Clamp(_rawPosition.x, _maxClamp, _minClamp);
        }

        _isDragging = false;


        if (_isDraggingItem)
        {
            OnEndDragItem();
        }
    }

    #endregion

    #region Public Methods

    /// <summary>
    ///     Initialize the container.
    /// </summary>
    /// <param name="spacing">space amount between each item</param>
    /// <param name="repeat">true if you want it to repeat after end of elements</param>
    public void Initialize(float spacing = 0, bool repeat = true)
    {
        // With no content or a single child there is nothing to scroll, and _isInitialized stays
        // false.
        if (!_content || _content.childCount <= 1)
        {
            return;
        }

        _spacing = spacing;
        // Starts from wherever the content already sits.
        _rawPosition = _content.anchoredPosition;
        _isInitialized = true;
        _offset = 0;
        _isRepeating = repeat;

        _minClamp = -1 * ((RectTransform)_content.GetChild(0)).anchoredPosition.x;
        _maxClamp = -1 * ((RectTransform)_content.GetChild(_content.childCount - 1)).anchoredPosition.x;
    }

    /// <summary>
    /// Hides every other cached item by zeroing its CanvasGroup alpha while one item is dragged
    /// out; items without a CanvasGroup stay visible. OnEndDrag undoes this through OnEndDragItem.
    /// </summary>
    public virtual void OnDragItem(CarouselItem item)
    {
        _isDraggingItem = true;

        for (int i = 0; i < _carouselItems.Count; i++)
        {
            if (_carouselItems[i] == null)
                continue;

            if (_carouselItems[i] != item)
            {
                CanvasGroup canvasGroup = _carouselItems[i].GetComponent<CanvasGroup>();
                if (canvasGroup)
                {
                    canvasGroup.alpha = 0f;
                }
            }
        }
    }

    protected virtual void OnEndDragItem()
    {
        _isDraggingItem = false;

        for (int i = 0; i < _carouselItems.Count; i++)
        {
            if (_carouselItems[i] == null)
                continue;

            CanvasGroup canvasGroup = _carouselItems[i].GetComponent<CanvasGroup>();
            if (canvasGroup)
            {
                canvasGroup.alpha = 1f;
            }
        }
    }

    protected virtual void OnSnap()
    {
        _isSnapped = true;
    }

    #endregion

    #region Positioning Elements

    /// <summary>
    /// Sets the content based on the drag action.
    /// </summary>
    private void SetContentAnchoredPosition()
    {
        if (!_isInitialized)
        {
            return;
        }

        Vector2 position = _rawDelta + _rawPosition;
        // Scrolling is horizontal only: y is forced to zero whatever the drag did.
        position.y = 0;

        bool snap = false;

        if (_useSnap)
        {
            // Snapping runs before the clamp, so a snapped value beyond either end is pulled back
            // in.
            snap = DoesSnap(position.x, out position.x);
        }


        if (!_isRepeating)
        {
            position.x = Mathf.Clamp(position.x, _maxClamp, _minClamp);
        }

        _content.anchoredPosition = position;
        // Children are wrapped after the content moves, from the same raw sum the content was
        // built from.
        UpdateItems();

        // OnSnap fires only on entering a snap zone; DoesSnap clears _isSnapped on leaving one.
        if (_useSnap && snap && !_isSnapped)
        {
            OnSnap();
        }
    }


    private bool DoesSnap(float positionIn, out float positionOut)
    {
        // Mod is the remaning position from each item position
        float mod = Mathf.Repeat(positionIn, _spacing);
        positionOut = positionIn;

        // With spacing 300 and threshold 40, -590 has remainder 10 and goes to -600, and -620 has
        // remainder 280, above 260, so it also goes to -600; -450 leaves 150 and does not snap.
        if (mod < _snapThreshold)
        {
            positionOut = positionOut - mod;
            return true;
        }

        if (mod > _spacing - _snapThreshold)
        {
            positionOut = positionOut + (_spacing - mod);
            return true;
        }

        else
        {
            // Outside both zones the snapped state ends, so the next entry into a zone fires
            // OnSnap again.
            if (_isSnapped)
            {
                _isSnapped = false;
            }

            return false;
        }
    }


    #endregion

    #region Item Logic - Repeating

    /// <summary>
    /// Updates the children position based on the drag action.
    /// </summary>
    private void UpdateItems()
    {
        Vector2 tempPosition = _rawPosition + _rawDelta;
        // Example: spacing 300 and x -650 give floor(-2.17) = -3, so newOffset is 3.
        int newOffset = CalculateOffset(tempPosition, _spacing) * -1;

        if (_offset == newOffset)
        {
            return;
        }

        // When not repeating, the children never move and _offset keeps its last value.
        if (!_isRepeating)
        {
            return;
        }

        //Shift all item positions by the new offset
        if (newOffset > _offset)
        {
            // Moving towards negative x, each step takes the child that just left on the left and
            // moves it right by the whole row, childCount times spacing; with 4 children, going
            // from offset 0 to 1 moves child 0 by +1200.
            for (int i = _offset + 1; i <= newOffset; i++)
            {
                //A safe way of finding the index
                int childIndex = ((i - 1) % _content.childCount);

                //Negative loop condition, makes index go from max to 0
                if (childIndex < 0)
                {
                    // C#'s % keeps the sign of the left operand, so i of 0 gives -1, which maps to
                    // the last child.
                    childIndex += _content.childCount;
                }

                RectTransform child = _content.GetChild(childIndex) as RectTransform;

                Vector2 position = child.anchoredPosition;
                position.x += _content.childCount * _spacing;
                child.anchoredPosition = position;
            }
        }
        else
        {
            // The reverse walk: with 4 children, going from offset 0 to -1 takes child 3 and moves
            // it by -1200, undoing what the forward branch does for the same step.
            for (int i = newOffset; i < _offset; i++)
            {
                //A safe way of finding the index
                int childIndex = (i + _content.childCount) % _content.childCount;

                //Negative loop condition, makes index go from max to 0
                if (childIndex < 0)
                {
                    // Needed only when i is below -childCount.
                    childIndex += _content.childCount;
                }

                RectTransform child = _content.GetChild(childIndex) as RectTransform;

                Vector2 position = child.anchoredPosition;
                position.x -= _content.childCount * _spacing;
                child.anchoredPosition = position;
            }
        }


        _offset = newOffset;
    }

    #endregion

    #region Items

    /// <summary>
    /// Builds the item cache on first use from this object's active CarouselItem children, then
    /// walks it from the end, giving each item its x in view space, content x plus item x, so 0
    /// means centred. An item marked Delete drops the cache through Reload and ends the pass; the
    /// next LateUpdate rebuilds it.
    /// </summary>
    private void UpdateChildren()
    {
        if (_carouselItems == null)
        {
            _carouselItems = new List<CarouselItem>(GetComponentsInChildren<CarouselItem>());
        }

        if (_carouselItems == null)
            return;

        int t = _carouselItems.Count;

        while (--t > -1)
        {
            CarouselItem carouselItem = _carouselItems[t];
            if (carouselItem)
            {
                if (!carouselItem.Delete)
                {
                    carouselItem.UpdateDistanceToCenter(_content.anchoredPosition.x + carouselItem.GetComponent<RectTransform>().anchoredPosition.x);
                }
                else
                {
                    Reload();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Clears all cached carouselItems
    /// </summary>
    public virtual void Reload()
    {
        _carouselItems.Clear();
        // With the cache set to null, UpdateChildren collects the items again on its next call.
        _carouselItems = null;
    }

    /// <summary>
    /// Used for generating elements
    /// </summary>
    /// <param name="amount">spacing or size of element</param>
    /// <param name="lenght">target lenght</param>
    /// <returns></returns>
    protected int GetRepeatCount(float amount, float lenght)
    {
        // Number of items needed to fill a length: 1000 over a spacing of 300 is 3.33, rounded up
        // to 4.
        float result = lenght / amount;
        return Mathf.CeilToInt(result);
    }

    #endregion

    private int CalculateOffset(Vector2 position, float spacing)
    {
        // With no spacing there is nothing to shift by.
        if (spacing == 0)
        {
            return 0;
        }

        // Flooring rather than truncating keeps the steps even across zero: -100 with spacing 300
        // gives -1, not 0.
        return Mathf.FloorToInt(position.x / spacing);
    }
}
