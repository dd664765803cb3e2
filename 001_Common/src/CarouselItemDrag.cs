using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Dragging logic for carousel items
/// The prefab that has this component should be used on a KitSword
/// </summary>
public class CarouselItemDrag : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    [SerializeField, Tooltip("The object that will be dragged")]
    private GameObject _dragItem;

    [SerializeField]
    private UnityEvent _onBeginDrag = new UnityEvent();

    [SerializeField]
    private UnityEvent _onEndDrag = new UnityEvent();

    [SerializeField]
    private bool _carouselDrag;

    [SerializeField]
    private bool _allowSideDrag;

    private GameObject _dragObject;
    private RectTransform _canvasRect;

    /// <summary>
    /// This value is in centimetres. Dividing dpi by 2.54 gives pixels per centimetre, so at 320
    /// dpi the threshold is about 13 pixels.
    /// </summary>
    private readonly float _dragThreshold = 0.1f;
    private float _pixelThreshold;

    private Vector2 _beginDragPosition;
    private readonly static Vector3 _itemOffset = new Vector3(0, 0.5f, 0);

    private CarouselItem _carouselItem;
    private Carousel _carousel;

    public Transform DragObjectParent { get; set; }
    public bool IsDragging { get; private set; }

    private bool _canSpawn;

    private void Start()
    {
        _canvasRect = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
        _carouselItem = GetComponent<CarouselItem>();

        if (_carouselDrag)
        {
            _carousel = GetComponentInParent<Carousel>();
        }


        // A screen that reports no dpi is taken at ResolutionUtils' fallback dpi.
        _pixelThreshold = ResolutionUtils.CmToPixels(_dragThreshold);
    }

    /// <summary>
    /// Forwards the drag to the carousel when _carouselDrag is set. Only the selected centre item
    /// can spawn a drag copy.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        //Prevent overspawning
        if (_dragObject != null)
            return;


        if (_carouselDrag)
        {
            _carousel.OnBeginDrag(eventData);
        }

        if (_canvasRect == null || !_carouselItem.IsSelected)
        {
            _canSpawn = false;
            return;
        }
        _onBeginDrag.Invoke();
        _canSpawn = true;
        _beginDragPosition = eventData.position;
        IsDragging = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (_carouselDrag)
        {
            // Each of these conditions hands the gesture to the carousel instead of the item.
            if (!_carouselItem.IsSelected) //If we aren't dragging with the center item, drag the carousel
            {
                _carousel.OnDrag(eventData);
            }
            else if (DragObjectParent == null) //If we don't have a parent for our object, drag the carousel
            {
                _carousel.OnDrag(eventData);
            }
            else if (!_canSpawn && !HasDragObject()) //If we haven't spawned an object, drag the carousel
            {
                _carousel.OnDrag(eventData);
            }
        }

        if (_canSpawn) //Check if we can spawn
        {
            if (_carouselDrag)
            {
                // Moving up past the threshold spawns the drag copy.
                if (eventData.position.y > _beginDragPosition.y + _pixelThreshold) //If we are dragging vertically, spawn to drag
                {
                    _dragObject = CreateObject(eventData);
                    if (_dragObject)
                        _carousel.OnDragItem(GetComponent<CarouselItem>());
                    _canSpawn = false;
                }

                // Else sideways movement past the threshold ends any chance to spawn. A copy is
                // made only when _allowSideDrag is set.
                else if (eventData.position.x > _beginDragPosition.x + _pixelThreshold || eventData.position.x < _beginDragPosition.x - _pixelThreshold)
                {
                    _canSpawn = false;
                    if (_allowSideDrag)
                    {
                        _dragObject = CreateObject(eventData);
                        if (_dragObject)
                            _carousel.OnDragItem(GetComponent<CarouselItem>());
                    }
                }
            }
            else
            {
                _dragObject = CreateObject(eventData);
                _canSpawn = false;
            }
        }
        else if (_dragObject != null) //If an object is spawned, drag it
        {
            SetDraggedPosition(eventData);
            _dragItem.SetActive(false);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (_carouselDrag)
        {
            // The carousel's drag end runs first, so the other cards are shown again through
            // OnEndDragItem before the copy is destroyed.
            _carousel.OnEndDrag(eventData);
        }

        if (_dragObject != null) //Check if we are draggin something
        {
            //Delete the clone
            Destroy(_dragObject);
            _dragObject = null;
            _dragItem.SetActive(true);

            _onEndDrag.Invoke();
        }

        IsDragging = false;
    }

    public bool HasDragObject()
    {
        return _dragObject != null;
    }

    public Vector3 GetDraggedPosition()
    {
        // This throws when nothing is being dragged, so check HasDragObject first.
        return _dragObject.GetComponent<RectTransform>().position;
    }

    private void SetDraggedPosition(PointerEventData eventData)
    {
        RectTransform rt = _dragObject.GetComponent<RectTransform>();
        Vector3 globalMousePos;
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(_canvasRect, eventData.position, eventData.pressEventCamera, out globalMousePos))
        {
            rt.position = globalMousePos + _itemOffset;
        }
    }

    /// <summary>
    /// Spawning the tower to be positioned
    /// </summary>
    private GameObject CreateObject(PointerEventData eventData)
    {
        if (DragObjectParent == null)
        {
            return null;
        }

        var canvasRect = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
        Vector2 localPointerPosition;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            canvasRect,
            eventData.position,
            eventData.enterEventCamera,
            out localPointerPosition);

        var dragObj = Instantiate(_dragItem, localPointerPosition, _dragItem.transform.rotation);
        dragObj.transform.SetParent(DragObjectParent.transform, false);
        dragObj.transform.SetAsLastSibling();
        dragObj.GetComponent<RectTransform>().sizeDelta = new Vector2(340, 205);
        // The copy must not block raycasts, so drop targets under the pointer still receive
        // events.
        var canvasGroup = dragObj.AddComponent<CanvasGroup>();
        canvasGroup.blocksRaycasts = false;
        return dragObj;
    }
}
