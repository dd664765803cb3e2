/*
 * Animates an orthographic camera between a wide view over a stored centre point and a close view
 * over a target, using one button as the toggle. Initialize must run before any zoom, because it
 * records the centre from the camera's current position and restores the zoomed state that
 * OnDestroy wrote to PlayerPrefs. ZoomIn and ZoomOut flip IsZoomedIn at once, then run the Zoom
 * coroutine. That coroutine turns panning and bounds off and hides the button. Its completion
 * callback then shows the button again, and after a zoom-in it also turns panning back on.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;

[RequireComponent(typeof(Camera))]
public class CameraZoomController : MonoBehaviour
{
    [Tooltip("The minimum size of the orthographic camera")]
    [SerializeField] private float _minZoom = 3f;
    [Tooltip("The maximum size of the orthographic camera")]
    [SerializeField] private float _maxZoom = 20f;
    [Tooltip("The duration of a transition between the zoom values")]
    [FormerlySerializedAs("_zoomDuration")]
    [SerializeField] private float _transitionDuration = 2f;
    [SerializeField] private AnimationCurve _zoomCurve;
    [SerializeField] private AnimationCurve _moveCurve;
    [SerializeField] private MapPlayer _player;
    [SerializeField] private GameObject _zoomOutButton;

    [Tooltip("When the camera is done zooming in")]
    [Space(5f)]
    [SerializeField] private UnityEvent _onZoomIn;

    [Tooltip("When the camera is starting zooming out")]
    [SerializeField] private UnityEvent _onZoomOut;

    private bool _isInitialized;
    
    private Camera _camera;
    private Transform _transform;
    private CameraPanning _cameraPanning;
    private CameraBounds _cameraBounds;
    
    private Vector3 _centerPosition;
    private Vector3 _zoomedInPosition;

    public bool IsZoomedIn { get; private set; }

    /// <summary>
    /// Set by the first Awake. The Instance getter falls back to a scene search whenever it is
    /// null, for example after OnDestroy has cleared it.
    /// </summary>
    private static CameraZoomController _instance;
    public static CameraZoomController Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<CameraZoomController>();
            return _instance;
        }
    }

    public CameraZoomController()
    {
        IsZoomedIn = false;
    }

    private void Awake()
    {
        if (_instance == null)
            _instance = this;
                
        _camera = GetComponent<Camera>();
        _cameraPanning = GetComponent<CameraPanning>();
        _cameraBounds = GetComponent<CameraBounds>();
        _transform = transform;

        // The button must be assigned in the Inspector, or Awake throws here before the listener
        // exists.
        _zoomOutButton.GetComponent<Button>().onClick.AddListener(OnToggleZoom);
    }

    private void OnDestroy()
    {
        _instance = null;
        // The saved flag is read back by the next Initialize, so a reloaded scene starts zoomed in
        // or out as it was left.
        PlayerPrefs.SetInt("_isZoomedIn", (IsZoomedIn ? 1 : 0));
    }

    public void ZoomIn(Vector3 targetPosition)
    {
        IsZoomedIn = true;
        _zoomedInPosition = targetPosition;
        // Only x and z come from the target. The camera keeps the centre's height, so the move
        // stays horizontal.
        _zoomedInPosition.y = _centerPosition.y;
        StartCoroutine(Zoom(_centerPosition, _zoomedInPosition, _maxZoom, _minZoom, OnZoomedIn));
    }

    public void ZoomOut()
    {
        IsZoomedIn = false;
        if (_onZoomOut != null)
            _onZoomOut.Invoke();
        // Starts from the camera's current position rather than the stored zoom-in point, because
        // panning may have moved it while zoomed in.
        StartCoroutine(Zoom(transform.position, _centerPosition, _minZoom, _maxZoom, OnZoomedOut));
    }

    public void Initialize()
    {
        // A second call would overwrite the centre with wherever the camera is now.
        if (_isInitialized)
            return;
        
        _isInitialized = true;
        _centerPosition = _transform.position;
        IsZoomedIn = PlayerPrefs.GetInt("_isZoomedIn", 0) == 1;
        if (IsZoomedIn)
        {
            _camera.orthographicSize = _minZoom;
            Vector3 pos = _player.transform.position;
            pos.y = _centerPosition.y;
            _transform.position = pos;
            OnZoomedIn();
        }
        else
        {
            _camera.orthographicSize = _maxZoom;
            _zoomOutButton.SetActive(true);
            // Zoomed out, the button stays visible but panning and bounds stay off.
            Interactable(false);
            _transform.position = _centerPosition;
        }
    }

    private void OnToggleZoom()
    {
        if (IsZoomedIn)
        {
            ZoomOut();
        }
        else
        {
            ZoomIn(_player.transform.position);
        }
    }

    private void OnZoomedIn()
    {
        _zoomOutButton.SetActive(true);
        Interactable(true);
        if (_onZoomIn != null)
            _onZoomIn.Invoke();
    }

    private void OnZoomedOut()
    {
        // Panning was turned off at the start of Zoom and stays off in the wide view.
        _zoomOutButton.SetActive(true);
    }

    private void Interactable(bool value)
    {
        _cameraBounds.enabled = value;
        _cameraPanning.enabled = value;
    }

    private IEnumerator Zoom(Vector3 originPosition, Vector3 targetPosition, float originZoom, float targetZoom, Action onDone = null)
    {
        Interactable(false);
        _zoomOutButton.SetActive(false);
        
        float timer = 0;
        // With a duration of 2 the loop runs until the summed frame times reach 2. Progress on the
        // last frame can pass 1, for example 2.01 / 2 = 1.005. If the duration is zero or less,
        // the loop is skipped and the camera snaps straight to the target.
        while (timer < _transitionDuration)
        {
            timer += Time.deltaTime;
            
            float progress = timer / _transitionDuration;
            float zoomValue = _zoomCurve.Evaluate(progress);
            float moveValue = _moveCurve.Evaluate(progress);

            _camera.orthographicSize = Mathf.Lerp(originZoom, targetZoom, zoomValue);
            _transform.position = Vector3.Lerp(originPosition, targetPosition, moveValue);
            yield return null;
        }
        // Snaps to the exact end values, whatever the curves returned for the last progress.
        _camera.orthographicSize = targetZoom;
        _transform.position = targetPosition;
        if (onDone != null)
            onDone.Invoke();
    }
}
