/*
 * Keeps an orthographic camera's x and z inside a rectangle of size _cameraBounds centred on
 * _offset, and never changes y. CalculateCameraBounds turns the orthographic size and aspect into
 * the view's half-extent and shrinks the rectangle by that amount. ClampCamera then applies the
 * resulting limits, and Clamp runs both. CameraPanning calls Clamp after each frame's movement,
 * and CameraZoom calls the calculation after resizing.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraBounds : MonoBehaviour
{
	private Vector3 _cameraExtent;

	private Vector3 _minPosition;

	private Vector3 _maxPosition;

	private Camera _camera;

	private Transform _transform;

	[SerializeField]
	[Tooltip("The bounds in which the camera should be constrained")]
	private Vector3 _cameraBounds = new Vector3(56f, 0f, 30f);

	[SerializeField]
	private Vector3 _offset = default(Vector3);

	private void Awake()
	{
		_camera = GetComponent<Camera>();
		_transform = transform;
	}

	private void Start()
	{
		CalculateCameraBounds();
	}

	public void Clamp()
	{
		CalculateCameraBounds();
		ClampCamera();
	}

	public void SetBounds(Vector3 bounds)
	{
		_cameraBounds = bounds;
		// Writing -1 into the cached y makes the early-return test in CalculateCameraBounds fail,
		// so the new bounds take effect at once.
		_cameraExtent.y = -1f;
		CalculateCameraBounds();
	}

	public void CalculateCameraBounds()
	{
		if (_cameraExtent.y == _camera.orthographicSize)
		{
			return;
		}
		// With size 5, aspect 16:9, bounds (56,0,30) and a zero offset, the extent is (8.89,0,5).
		// This limits x to -19.11..19.11 and z to -10..10.
		_cameraExtent = new Vector3(_camera.orthographicSize * _camera.aspect, 0f, _camera.orthographicSize);
		_minPosition.x = _offset.x - _cameraBounds.x / 2f + _cameraExtent.x;
		_maxPosition.x = _offset.x + _cameraBounds.x / 2f - _cameraExtent.x;
		_minPosition.z = _offset.z - _cameraBounds.z / 2f + _cameraExtent.z;
		_maxPosition.z = _offset.z + _cameraBounds.z / 2f - _cameraExtent.z;
	}

	private void ClampCamera()
	{
		Vector3 position = _transform.position;
		// When half the view is wider than half the area, min would exceed max, so the camera is
		// centred on the offset instead. For example, size 20 at 16:9 gives an x extent of 35.6,
		// which is more than 28.
		position.x = ((_cameraExtent.x > _cameraBounds.x / 2f) ? _offset.x : Mathf.Clamp(position.x, _minPosition.x, _maxPosition.x));
		position.z = ((_cameraExtent.z > _cameraBounds.z / 2f) ? _offset.z : Mathf.Clamp(position.z, _minPosition.z, _maxPosition.z));
		_transform.position = position;
	}

	private void OnDrawGizmosSelected()
	{
		if (!enabled)
		{
			return;
		}
		Camera camera = GetComponent<Camera>();
		if (!camera)
		{
			return;
		}
		// Red outlines the camera's visible area and green outlines the bound rectangle, both
		// flattened to y 10.
		Vector3 topLeft = camera.ViewportToWorldPoint(new Vector3(0f, 1f, 10f));
		Vector3 topRight = camera.ViewportToWorldPoint(new Vector3(1f, 1f, 10f));
		Vector3 bottomLeft = camera.ViewportToWorldPoint(new Vector3(0f, 0f, 10f));
		Vector3 bottomRight = camera.ViewportToWorldPoint(new Vector3(1f, 0f, 10f));
		topLeft.y = topRight.y = bottomLeft.y = bottomRight.y = 10f;
		Gizmos.color = Color.red;
		Gizmos.DrawLine(topLeft, topRight);
		Gizmos.DrawLine(topRight, bottomRight);
		Gizmos.DrawLine(bottomRight, bottomLeft);
		Gizmos.DrawLine(bottomLeft, topLeft);
		Vector3 boundsTopLeft = new Vector3(-_cameraBounds.x / 2f, 10f, _cameraBounds.z / 2f) + _offset;
		Vector3 boundsTopRight = new Vector3(_cameraBounds.x / 2f, 10f, _cameraBounds.z / 2f) + _offset;
		Vector3 boundsBottomLeft = new Vector3(-_cameraBounds.x / 2f, 10f, -_cameraBounds.z / 2f) + _offset;
		Vector3 boundsBottomRight = new Vector3(_cameraBounds.x / 2f, 10f, -_cameraBounds.z / 2f) + _offset;
		Gizmos.color = Color.green;
		Gizmos.DrawLine(boundsTopLeft, boundsTopRight);
		Gizmos.DrawLine(boundsTopRight, boundsBottomRight);
		Gizmos.DrawLine(boundsBottomRight, boundsBottomLeft);
		Gizmos.DrawLine(boundsBottomLeft, boundsTopLeft);
	}
}
