/*
 * Drives the orthographic camera over the kingdom map: it zooms in when the scene starts, zooms
 * out when the world map is requested, and glides to points on request. Each animation is a
 * coroutine that turns off CameraPanning while it runs and calls CameraBounds.Clamp every frame,
 * so scripted motion stays inside the bounds. Initialize is the only place _transform is set, so
 * it has to run before MoveCameraTo, IsInsideView or any zoom. Move durations come from distance
 * divided by _speedPerSecond, which SetMoveSpeed can change.
 */
using System.Collections;
using UnityEngine;

public class KingdomCamera : MonoBehaviour
{
    [SerializeField]
    private AnimationCurve _zoomCurve;

    [SerializeField]
    private CanvasGroup _transitionCanvas;

    [SerializeField]
    [Space(10)]
    private AnimationCurve _autoMoveCurve;

    private Camera _cam;
    private Transform _transform;
    private CameraBounds _bounds;
    private CameraPanning _panning;
    private Coroutine _moveRoutine;

    [SerializeField]
    private float _minZoom = 1f;

    [SerializeField]
    private float _fromZoom = 10f;

    [SerializeField]
    private float _zoomDuration = 0.4f;

    [Tooltip("speed is in tiles per second")]
    [SerializeField]
    private float _speedPerSecond = 5f;

    /// <summary>
    /// Looks up the Camera component on first use and caches it.
    /// </summary>
    private Camera _camera
    {
        get
        {
            if (_cam == null)
            {
                _cam = GetComponent<Camera>();
            }

            return _cam;
        }
    }

    private void Awake()
    {
        _bounds = GetComponent<CameraBounds>();
        _panning = GetComponent<CameraPanning>();
    }

    /// <summary>
    /// Keeps the camera's height and moves it only in x and z. When the zoom state is ZoomingIn,
    /// the zoom starts at _fromZoom; otherwise it starts at half of _minZoom (0.5 for the default
    /// 1) and fades the transition canvas from opaque to clear.
    /// </summary>
    public void Initialize(Vector3 targetPosition)
    {
        _transform = transform;
        targetPosition.y = _transform.position.y;
        _transform.position = targetPosition;

        ZoomState zoomstate = WorldLoader.Instance.GetZoomState();
        if (zoomstate == ZoomState.ZoomingIn)
            StartCoroutine(ZoomIn(_fromZoom));
        else
            StartCoroutine(ZoomIn(_minZoom / 2f, true));
    }

    /// <summary>
    /// Requests the world load and starts the zoom-out at the same time.
    /// </summary>
    public void ZoomtoWorld()
    {
        WorldLoader.Instance.LoadWorld(Kingdom.None);
        StartCoroutine(ZoomOut());
    }

    public void SetMoveSpeed(float value)
    {
        _speedPerSecond = value;
    }

    public void MoveCameraTo(Vector3 worldPoint, bool enableCamera, System.Action callback = null)
    {
        // A new request replaces a move still running, so the latest request and its callback are
        // carried out.
        if (_moveRoutine != null)
            StopCoroutine(_moveRoutine);

        _moveRoutine = StartCoroutine(MoveCamera(worldPoint, enableCamera, callback));
    }

    /// <summary>
    /// Uses the orthographic size as the half-height on z and size times aspect as the half-width
    /// on x; at size 5 and aspect 1.6, a point counts as in view up to 8 units left or right of the
    /// camera.
    /// </summary>
    public bool IsInsideView(Vector3 worldPoint)
    {
        float verticalExtent = _camera.orthographicSize;
        float horizontalExtent = verticalExtent * _camera.aspect;

        if (worldPoint.x > _transform.position.x + horizontalExtent)
            return false;
        if (worldPoint.x < _transform.position.x - horizontalExtent)
            return false;
        if (worldPoint.z > _transform.position.z + verticalExtent)
            return false;
        if (worldPoint.z < _transform.position.z - verticalExtent)
            return false;

        return true;
    }

    private void EnableControl(bool value)
    {
        if (_panning)
        {
            _panning.enabled = value;
        }
    }

    /// <summary>
    /// Duration is the distance over the speed, with a floor of 0.3 seconds: 10 units at 5 per
    /// second takes 2 s, and 1 unit takes 0.3 s instead of 0.2 s. LerpUnclamped lets the curve
    /// overshoot the target mid-move.
    /// </summary>
    private IEnumerator MoveCamera(Vector3 targetPoint, bool enableCamera, System.Action callback)
    {
        if (_panning)
            _panning.enabled = false;

        Vector3 startPosition = _transform.position;
        targetPoint.y = startPosition.y;

        float timer = 0f;
        float distance = Vector3.Distance(startPosition, targetPoint);
        float duration = Mathf.Max(0.3f, distance / _speedPerSecond);

        while (timer < duration)
        {
            timer += Time.deltaTime; 
            float progress = _autoMoveCurve.Evaluate(timer / duration);
            _transform.position = Vector3.LerpUnclamped(startPosition, targetPoint, progress);
            _bounds.Clamp();
            yield return null;
        }

        // Snaps to the exact target before the callback runs, then sets control as requested; the
        // final Clamp can still shift the position after the callback.
        _transform.position = targetPoint;

        if (callback != null)
            callback();

        EnableControl(enableCamera);

        _bounds.Clamp();
        _moveRoutine = null;
    }

    private IEnumerator ZoomIn(float fromzoom, bool showTransition = false)
    {
        EnableControl(false);

        float timer = 0f;
        // The start position is reapplied every frame before clamping, so each frame's clamp works
        // from the same point instead of building on the last one.
        Vector3 pos = _transform.position;

        while (timer < _zoomDuration)
        {
            timer += Time.deltaTime;
            float progress = _zoomCurve.Evaluate(timer / _zoomDuration);
            _camera.orthographicSize = Mathf.LerpUnclamped(fromzoom, _minZoom, progress);

            if (showTransition)
            {
                // Mathf.Lerp clamps the progress, so the fade stays between 0 and 1 even when the
                // unclamped zoom overshoots.
                _transitionCanvas.alpha = Mathf.Lerp(1, 0, progress);
            }

            _transform.position = pos;
            _bounds.Clamp();
            yield return null;
        }

        _camera.orthographicSize = _minZoom;
        EnableControl(true);
        _transform.position = pos;
        _bounds.Clamp();
    }

    private IEnumerator ZoomOut()
    {
        EnableControl(false);

        // The timer counts down, so progress runs from curve(1) back to curve(0) and the size
        // moves from _minZoom out to _fromZoom. Control is not turned back on afterwards.
        float timer = _zoomDuration;
        while (timer > 0f)
        {
            timer -= Time.deltaTime;
            float progress = _zoomCurve.Evaluate(timer / _zoomDuration);
            _camera.orthographicSize = Mathf.LerpUnclamped(_fromZoom, _minZoom, progress);
            _bounds.Clamp();
            yield return null;
        }

        // Ends fully zoomed out at _fromZoom, where the world map's own zoom-out takes over.
        _camera.orthographicSize = _fromZoom;
        _bounds.Clamp();
    }
}
