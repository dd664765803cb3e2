using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Snaps a ScrollRect to evenly spaced pages in normalized position and reports the page index
    /// through _scrollDone once a snap settles or the view is enabled.
    /// </summary>
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollRectSnap : MonoBehaviour, IEndDragHandler, IDragHandler
    {
        [SerializeField]
        [Tooltip("Indicator (optional)")]
        private PageIndicator _pageIndicator;

        [SerializeField]
        private ScrollDoneEvent _scrollDone;

        private ScrollRect _scrollRect;                                              // To hold the ScrollRect component

        private float[] _points;                                                     // Holds the normalized positions of each panel

        private float _stepSize;                                                     // To hold the size between each panel

        // Lerping
        private bool _lerpH;                                                         // Whether or not to lerp our horizontal position
        private float _targetH;                                                      // The position to lerp to

        private int _target;                                                         // The index of our target screen

        private bool _lerpV;
        private float _targetV;

        private bool _dragInititialized;
        private int _dragStartNearest;

        private bool _restart;

        [SerializeField]
        [Tooltip("How many screens or pages there are")]
        private int _screens = 1;

        [SerializeField]
        [Tooltip("How quickly the GUI snaps to each panel")]
        private float _snapSpeed = 10;

        [SerializeField]
        private float _inertiaCutoffMagnitude = 800;

        [SerializeField]
        [Tooltip("Snap horizontally")]
        private bool _snapHorizontally = true;

        [SerializeField]
        [Tooltip("Snap vertically")]
        private bool _snapVertically = true;
        
        private void OnEnable()
        {
            // The reset is deferred to Update because on the first enable OnEnable runs before
            // Start, when _scrollRect is still unassigned.
            _restart = true;
        }

        private void Start()
        {
            _scrollRect = gameObject.GetComponent<ScrollRect>();        // Get the ScrollRect component
            _scrollRect.inertia = true;

            if (_screens > 1)                                    // If we have positions to snap to
            {
                _points = new float[_screens];                             // Init our holder array
                // Five screens give a step of 0.25 and points 0, 0.25, 0.5, 0.75, 1. The guard
                // above prevents division by zero with one screen.
                _stepSize = 1 / (float)(_screens - 1);                // Calculate the size between each step
            
                for (int i = 0; i < _screens; i++)                        // Go through the array
                {
                    _points[i] = i * _stepSize;                                // Save its normalized coordinate to the array
                }
            }
            else                                                        // Assume only 1 page
            {
                _points = new float[1];                                    // Holder array of 1
                _points[0] = 0;                                             // Only page must be at 0
            }
        }

        private void Update()
        {
            if (_restart)
            {
                _restart = false;
                // Every enable returns to page 0 without animation and reports page 0.
                _target = 0;                                    // Open at 0
                if (_pageIndicator != null)                             // Provided Indicator
                {
                    _pageIndicator.IndicatePage(_target);               // Reflect current page in page indicator
                }
                _scrollRect.horizontalNormalizedPosition = 0;           // Open at 0
                _lerpH = false;                                         // Don't lerp to new home
                _scrollRect.verticalNormalizedPosition = 0;             // Open at 0
                _lerpV = false;                                         // Don't lerp to new home
                _scrollDone.Invoke(_target);
            }

          
            if (_lerpH)                                                 // If we are indeed lerping
            {
                // Lerp moves a fraction snapSpeed * deltaTime of the remaining distance each
                // frame. At 10 and 60 fps that is about a sixth, which eases out. Mathf.Lerp
                // clamps that fraction at 1, so a long frame jumps straight to the target.
                _scrollRect.horizontalNormalizedPosition = Mathf.Lerp(_scrollRect.horizontalNormalizedPosition, _targetH, _snapSpeed * Time.deltaTime);        // Lerp straight lerp ftw
                // Snapping stops within 0.001 of the target without setting it exactly. If both
                // axes snap, _scrollDone fires twice.
                if (Mathf.Abs(_scrollRect.horizontalNormalizedPosition - _targetH) < 0.001f)
                {
                    _lerpH = false;
                    _scrollDone.Invoke(_target);
                }
            }                                                    // End of Lerping

          
            if (_lerpV)                                              // Vertical Lerping
            {
                _scrollRect.verticalNormalizedPosition = Mathf.Lerp(_scrollRect.verticalNormalizedPosition, _targetV, _snapSpeed * Time.deltaTime);
                if (Mathf.Abs(_scrollRect.verticalNormalizedPosition - _targetV) < 0.001f)
                {
                    _lerpV = false;
                    _scrollDone.Invoke(_target);
                }
            }
        }

        public void OnDrag(PointerEventData eventData)                      // Drag Event
        {
            // The starting page is taken only from the first drag event. OnEndDrag clears the flag
            // for the next drag.
            if (!_dragInititialized)
            {
                _dragStartNearest = FindNearest(_scrollRect.horizontalNormalizedPosition, _points); // Find the panle where this drag began closest to
                _dragInititialized = true;
            }
            // Dragging cancels any snap in progress.
            _lerpH = false;
            _lerpV = false;
        }

        public void OnEndDrag(PointerEventData eventData)                   // Going off the screen
        {
            // The page is chosen from the horizontal position even when snapping vertically. The
            // same index is then used for the vertical target.
            _target = FindNearest(_scrollRect.horizontalNormalizedPosition, _points);  // Get nearest panel
            if (_target == _dragStartNearest)
            {
                // A fast flick that ends on its starting page still moves one page: negative x
                // velocity goes forward, positive goes back. Comparing squares avoids a square
                // root, so 800 is tested as 640000.
                if (_scrollRect.velocity.sqrMagnitude > _inertiaCutoffMagnitude * _inertiaCutoffMagnitude)
                {
                    if (_scrollRect.velocity.x < 0)
                    {
                        _target = _dragStartNearest + 1;
                    }
                    else if (_scrollRect.velocity.x > 1)
                    {
                        _target = _dragStartNearest - 1;
                    }
                    // Keeps a flick from the first or last page inside the page range.
                    _target = Mathf.Clamp(_target, 0, _points.Length - 1);
                }
            }
            if (_pageIndicator != null)                             // Provided Indicator
            {
                _pageIndicator.IndicatePage(_target);               // Reflect current page in page indicator
            }
            // Snaps only while strictly inside 0..1. At an edge the position is left as is, though
            // the indicator was already updated.
            if (_scrollRect.horizontal && _snapHorizontally && _scrollRect.horizontalNormalizedPosition > 0 && _scrollRect.horizontalNormalizedPosition < 1)                   // Only work with Horizontal
            {
                _targetH = _points[_target];                            // Set the target
                _lerpH = true;                                          // Begin Lerping
            }
            if (_scrollRect.vertical && _snapVertically && _scrollRect.verticalNormalizedPosition > 0 && _scrollRect.verticalNormalizedPosition < 1)
            {
                _targetV = _points[_target];
                _lerpV = true;
            }
            _dragInititialized = false;
        }

        /// <summary>
        /// Advances one page horizontally, stopping at the last page. _scrollDone fires when the
        /// snap settles.
        /// </summary>
        public void CheckAutoScroll()
        {
            if (_target < _points.Length - 1)
            {
                _target++;
                if (_pageIndicator != null)                             // Provided Indicator
                {
                    _pageIndicator.IndicatePage(_target);               // Reflect current page in page indicator
                }
                _targetH = _points[_target];
                _lerpH = true;
            }
        }

        /// <summary>
        /// Returns the index of the closest point. On a tie the first wins because of the strict
        /// comparison, and an empty list gives 0.
        /// </summary>
        private static int FindNearest(float position, System.Collections.Generic.IList<float> points)
        {
            var nearestDistance = Mathf.Infinity;                  // Initialise to the highest number out there
            var index = 0;                                         // Default 0
            for (var i = 0; i < points.Count; i++)                     // Start the for loop            
            {
                if (Mathf.Abs(points[i] - position) < nearestDistance)  // Check if this is the lowest distance from any panel yet
                {
                    nearestDistance = Mathf.Abs(points[i] - position);    // Update the nearest distance
                    index = i;                                      // Save index of that panel
                }
            }
            return index;                                               // Return the discovered index to use with _target
        }
    }
}
