/*
 * Keeps a UI marker pointing at a tracked world transform seen through an orthographic top-down
 * camera. When the target leaves the view, the marker is pinned to an inset screen edge along the
 * direction from screen center, its arrow turns toward the target, and it fades in. When the
 * target is in view, the marker fades out, or, for targets flagged not visible, sits at the
 * target's ground position with the arrow hidden. Start caches the screen center and the
 * canvas-scaled vertical offset, then sends PopIn after one second, and Update refreshes the view
 * extents every frame. All fading goes through ChangeAlpha, which clamps the alpha and turns input
 * on or off with it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ItemIndicator : MonoBehaviour
{
    /// <summary>
    /// In pixels at canvas scale 1; Start multiplies it by the canvas scaleFactor, so at scale 2
    /// the top and bottom bounds shrink by 300 pixels.
    /// </summary>
    private const float _verticalPixelOffset = 150f;

    [SerializeField]
    private Camera _camera;

    [SerializeField]
    private Transform _trackingItem;

    [SerializeField]
    private RectTransform _arrow;

    [SerializeField]
    private Vector2 _borderOffset;

    [SerializeField]
    private Animator _animator;

    [SerializeField]
    private AudioClip _buttonTapSound;

    private CanvasGroup _canvasGroup;

    private Transform _transform;

    private float _verticalExtent;

    private float _horizontalExtent;

    private Vector3 _screenCenter;

    private float _verticalOffset;

    [SerializeField]
    private float _offset = 0.3f;

    /// <summary>
    /// When false, an in-view target gets the marker parked on it instead of a fade-out.
    /// </summary>
    private bool _isTargetVisible = true;

    public Transform TrackingItem
    {
        get
        {
            return _trackingItem;
        }
    }

    private void Awake()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
        // Starts hidden; only UpdateTrackerPosition raises the alpha.
        _canvasGroup.alpha = 0f;

        _transform = transform;
    }

    private IEnumerator Start()
    {
        float scaleFactor = GetComponentInParent<Canvas>().scaleFactor;
        _verticalOffset = _verticalPixelOffset * scaleFactor;

        // Computed once here from the screen size and used as the origin for edge placement.
        _screenCenter = new Vector3(Screen.width, Screen.height, 0f) / 2f;
        UpdateExtents();

        yield return new WaitForSeconds(1f);

        if (_animator != null)
        {
            _animator.SetTrigger("PopIn");
        }
    }

    private void Update()
    {
        // Unity's implicit bool check also treats a destroyed transform as missing.
        if (!_trackingItem) return;

        UpdateExtents();

        if (IsInsideScreen())
        {
            if (_isTargetVisible)
            {
                // At 5 per second, a fully shown marker fades out in 0.2 seconds.
                ChangeAlpha(-Time.deltaTime * 5f);
            }
            else
            {
                _arrow.gameObject.SetActive(false);

                Vector3 position = _trackingItem.position;
                // Flattened to the ground plane at world y = 0.
                position.y = 0;

                _transform.position = position;
            }
        }
        else
        {
            UpdateTrackerPosition();
        }
    }

    /// <summary>
    /// A null target, or one flagged not visible, drops the alpha to zero at once; with a null
    /// target Update returns early, so the marker stays hidden.
    /// </summary>
    public void ChangeTrackingTarget(Transform newTarget, bool isVisible = true)
    {
        _trackingItem = newTarget;
        _isTargetVisible = isVisible;

        if (_trackingItem == null)
            ChangeAlpha(-1f);

        if (!_isTargetVisible)
        {
            ChangeAlpha(-1f);
        }
    }

    private void UpdateTrackerPosition()
    {
        Vector3 targetPosition = _camera.WorldToScreenPoint(_trackingItem.position);
        // Screen-space offset of the target from the screen center.
        targetPosition -= _screenCenter;

        float angle = Mathf.Atan2(targetPosition.y, targetPosition.x);
        // After the quarter-turn, cos is proportional to the offset's y and sin to its x, so m is
        // the slope y/x and cos > 0 means the target is above center.
        angle -= 90 * Mathf.Deg2Rad;

        float cos = Mathf.Cos(angle);
        float sin = -Mathf.Sin(angle);
        float m = cos / sin;

        // Edge box is 85% of the half-screen, with the vertical half shortened by the scaled
        // offset.
        Vector3 screenBounds = _screenCenter * 0.85f;
        screenBounds.y -= _verticalOffset;

        // Intersects the ray with the top or bottom edge first. For example, a 1000x800 screen
        // with a 150 offset gives bounds (425, 190); an offset of (200, 100) has m = 0.5 and lands
        // at (380, 190), which is inside x, so the marker goes to (880, 590).
        if (cos > 0)
            targetPosition = new Vector3(screenBounds.y / m, screenBounds.y, 0);
        else
            targetPosition = new Vector3(-screenBounds.y / m, -screenBounds.y, 0);

        // When the edge point overshoots horizontally, it is moved to the side edge along the same
        // slope.
        if (targetPosition.x > screenBounds.x)
            targetPosition = new Vector3(screenBounds.x, screenBounds.x * m, 0);
        else if (targetPosition.x < -screenBounds.x)
            targetPosition = new Vector3(-screenBounds.x, -screenBounds.x * m, 0);

        targetPosition += _screenCenter;

        Vector3 worldPosition = _camera.ScreenToWorldPoint(targetPosition);
        // Flattened to the ground plane like the in-view placement.
        worldPosition.y = 0;
        _transform.position = worldPosition;

        // The arrow's z rotation works out to the direction angle minus 180 degrees.
        _arrow.localRotation = Quaternion.Euler(new Vector3(0, 0, -90 + angle * Mathf.Rad2Deg));

        if (!_arrow.gameObject.activeSelf)
        {
            _arrow.gameObject.SetActive(true);
        }

        // Fades in at 3 per second.
        ChangeAlpha(Time.deltaTime * 3f);
    }

    private void UpdateExtents()
    {
        // Extents are recomputed only when the orthographic size changes; the horizontal
        // half-extent is the size times the aspect.
        if (!Mathf.Approximately(_camera.orthographicSize, _verticalExtent))
        {
            _verticalExtent = _camera.orthographicSize;
            _horizontalExtent = _verticalExtent * _camera.aspect;
        }
    }

    private bool IsInsideScreen()
    {
        Vector3 cameraPosition = _camera.transform.position;

        // The target counts as out of view when, moved _offset toward the camera, it still crosses
        // an edge pulled in by _borderOffset; x is compared with the horizontal extent and z with
        // the vertical. For example, with the camera at x 0, extent 8, border 1 and offset 0.3, a
        // target at x 7.4 gives 7.1 > 7, so it is outside.
        if (_trackingItem.position.x - _offset > cameraPosition.x + _horizontalExtent - _borderOffset.x)
            return false;
        if (_trackingItem.position.x + _offset < cameraPosition.x - _horizontalExtent + _borderOffset.x)
            return false;
        if (_trackingItem.position.z - _offset > cameraPosition.z + _verticalExtent - _borderOffset.y)
            return false;
        if (_trackingItem.position.z + _offset < cameraPosition.z - _verticalExtent + _borderOffset.y)
            return false;

        return true;
    }

    private void ChangeAlpha(float alphaChange)
    {
        if (_canvasGroup)
        {
            _canvasGroup.alpha = Mathf.Clamp01(_canvasGroup.alpha + alphaChange);
            // Interaction and raycast blocking stay on only while the alpha is not near zero.
            _canvasGroup.interactable = _canvasGroup.blocksRaycasts = !Mathf.Approximately(_canvasGroup.alpha, 0f);
        }
    }
}
