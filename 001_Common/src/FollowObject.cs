/*
 * Keeps a UI element's RectTransform on the screen position of a world-space target. It falls back
 * to the main camera when no camera is assigned.
 */
using UnityEngine;

public class FollowObject : MonoBehaviour
{
    [SerializeField]
    private Camera _camera;
    [SerializeField]
    private Transform _target;
    private RectTransform _transform;

    private void Start()
    {
        _transform = GetComponent<RectTransform>();
    }

    void LateUpdate()
    {
        if (_camera == null)
        {
            _camera = Camera.main;
        }

        // LateUpdate runs after every Update, so a target moved this frame is tracked without a
        // one-frame lag.
        _transform.position = RectTransformUtility.WorldToScreenPoint(_camera, _target.position);
    }
}
