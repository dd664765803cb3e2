/*
 * Drives the world-map camera. Start places the camera over the player marker, and that point
 * becomes the centre. Start then reads the zoom state from WorldLoader and either sets the wide
 * view or plays a zoom-out. A town tap calls ZoomInOnTown and a player tap calls FocusOnPlayer.
 * Each asks WorldLoader to load the kingdom before animating the zoom-in, and CameraBounds clamps
 * the camera on every animation frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class WorldmapController : MonoBehaviour
{
    [Tooltip("The minimum size of the orthographic camera")]
    [SerializeField] private float _minZoom = 3f;
    [Tooltip("The maximum size of the orthographic camera")]
    [SerializeField] private float _maxZoom = 20f;
    [Tooltip("The duration of a transition between the zoom values")]
    [SerializeField] private float _transitionDuration = 2f;
    [SerializeField] private AnimationCurve _zoomInCurve;
    [SerializeField] private AnimationCurve _moveCurve;
    [SerializeField] private Camera _camera;
    [SerializeField] private Transform _player;
    
    /// <summary>
    /// Set just before LoadKingdom. FocusOnPlayer passes -1 as the id.
    /// </summary>
    private Kingdom _kingdomToLoad = Kingdom.None;
    private Transform _cameraTransform;
    private Vector3 _centerPosition;
    private Vector3 _zoomedInPosition;
    private CameraBounds _bounds;
    private int _idToLoad;
    /// <summary>
    /// Set when a zoom-in starts and not cleared in this class. While it is true, ZoomInOnTown and
    /// FocusOnPlayer return without acting.
    /// </summary>
    private bool _isTransitioning;
    
    private static WorldmapController _instance;
    public static WorldmapController Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<WorldmapController>();
            return _instance;
        }
    }

    private void Start()
    {
        if (_instance == null)
            _instance = this;

        _bounds = _camera.GetComponent<CameraBounds>();
        _cameraTransform = _camera.transform;
        // Keeps the camera's own height and takes x and z from the player.
        _cameraTransform.position = new Vector3(_player.position.x, _cameraTransform.position.y, _player.position.z);
        _centerPosition = _cameraTransform.position;
        ZoomState state = WorldLoader.Instance.GetZoomState();
        if (state == ZoomState.ZoomedOut)
        {
            _camera.orthographicSize = _maxZoom;
        }
        else
        {
            // Any state other than zoomed out plays the zoom-out animation from the close view.
            StartCoroutine(ZoomOut(_centerPosition));
        }
        TrophyController.Instance.ShowNotifications(true);
    }

    private void OnDestroy()
    {
        _instance = null;
    }

    public void ZoomInOnTown(Kingdom kingdom, int townId, Vector3 targetPosition)
    {
        if (_isTransitioning)
            return;
        
        _zoomedInPosition = targetPosition;
        // Keeps the camera's height, so only x and z move.
        _zoomedInPosition.y = _centerPosition.y;
        _kingdomToLoad = kingdom;
        _idToLoad = townId;
        LoadKingdom(_kingdomToLoad, _idToLoad);
        StartCoroutine(ZoomIn(_zoomedInPosition));
    }

    public void FocusOnPlayer()
    {
        if (_isTransitioning)
            return;

        _kingdomToLoad = MapDataController.Instance.LastVisitedKingdom;
        _idToLoad = -1;

        LoadKingdom(_kingdomToLoad, _idToLoad);
        // The centre is the player's position captured in Start.
        StartCoroutine(ZoomIn(_centerPosition));
    }

    private void LoadKingdom(Kingdom kingdom, int id)
    {
        // Compares the field rather than the parameter, so both callers set the field first.
        // Entering a different kingdom clears the stored cube position.
        if (_kingdomToLoad != MapDataController.Instance.LastVisitedKingdom)
            MapDataController.Instance.PlayerCubePosition = new CubeIndex();
        // The load is requested before the zoom coroutine starts, so the animation runs after the
        // request.
        WorldLoader.Instance.LoadWorld(kingdom, id);
    }

    private IEnumerator ZoomIn(Vector3 targetPosition)
    {
        _isTransitioning = true;
        Vector3 originPosition = _cameraTransform.position;

        float timer = 0;
        while (timer < _transitionDuration)
        {
            timer += Time.deltaTime;

            float progress = timer / _transitionDuration;
            float zoomValue = _zoomInCurve.Evaluate(progress);
            float moveValue = _moveCurve.Evaluate(progress);

            _camera.orthographicSize = Mathf.Lerp(_maxZoom, _minZoom, zoomValue);
            _cameraTransform.position = Vector3.Lerp(originPosition, targetPosition, moveValue);
            // Clamping every frame keeps each interpolated size and position inside the bounds.
            _bounds.Clamp();
            yield return null;
        }
        _camera.orthographicSize = _minZoom;
        _cameraTransform.position = targetPosition;
        _bounds.Clamp();
    }

    private IEnumerator ZoomOut(Vector3 originPosition)
    {
        // Runs the timer down from the duration to 0, so progress falls from about 1 to 0. With a
        // zoom curve rising from 0 to 1, the size goes from the minimum zoom to the maximum zoom.
        float timer = _transitionDuration;
        while (timer > 0)
        {
            timer -= Time.deltaTime;

            float progress = timer / _transitionDuration;
            float zoomValue = _zoomInCurve.Evaluate(progress);
            float moveValue = _moveCurve.Evaluate(progress);

            _camera.orthographicSize = Mathf.Lerp(_maxZoom, _minZoom, zoomValue);
            // Start passes the centre itself, so the camera stays in place and only the size
            // changes.
            _cameraTransform.position = Vector3.Lerp(_centerPosition, originPosition, moveValue);
            _bounds.Clamp();
            yield return null;
        }
        _camera.orthographicSize = _maxZoom;
        _cameraTransform.position = originPosition;
        _bounds.Clamp();
    }
}
