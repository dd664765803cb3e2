using System;
using UnityEngine;

/// <summary>
/// Two-finger pinch zooms an orthographic camera while keeping the pinch midpoint under the
/// fingers.
/// </summary>
[RequireComponent(typeof(Camera))]
public class CameraZoom : MonoBehaviour
{
	private CameraBounds _cameraBounds;

	private Camera _camera;

	private Transform _transform;

	private bool _hasBounds;

	private float _startDistance;

	private float _startZoom;

	private float _touchRatio;

	private float _referenceHeight = 720f;

	private float _previousDistance;

	private Vector2 _initialMidpoint;

	private Vector2 _initialSceenMidPoint;

	[SerializeField]
	private float _minZoom = 3f;

	[SerializeField]
	private float _maxZoom = 20f;

	[SerializeField]
	private float _zoomSpeed = 0.03f;

	private void Awake()
	{
		_transform = base.transform;
		_cameraBounds = GetComponent<CameraBounds>();
		_hasBounds = _cameraBounds != null;
		_camera = GetComponent<Camera>();
		// Scales touch distances to a 720-pixel reference height so pinch feel does not depend on
		// resolution.
		_touchRatio = _referenceHeight / (float)Screen.height;
	}

	private void Update()
	{
		if (_camera.orthographic && Input.touchCount == 2)
		{
			PinchZoom();
		}
	}

	/// <summary>
	/// Mouse-wheel zoom toward the cursor; Update never calls it.
	/// </summary>
	private void ScrollZoom()
	{
		if (!(Mathf.Abs(Input.GetAxis("Mouse ScrollWheel")) < 0.01f))
		{
			Rect rect = new Rect(0f, 0f, Screen.width, Screen.height);
			if (rect.Contains(Input.mousePosition))
			{
				Vector3 position = _transform.position;
				Vector3 vector = _camera.ScreenToWorldPoint(Input.mousePosition);
				vector.z = 0f;
				_camera.orthographicSize -= Input.GetAxis("Mouse ScrollWheel") * _zoomSpeed * 160f;
				_camera.orthographicSize = Mathf.Clamp(_camera.orthographicSize, _minZoom, _maxZoom);
				Vector3 vector2 = _camera.ScreenToWorldPoint(Input.mousePosition) - vector;
				vector2.z = 0f;
				vector2 *= -1f;
				Vector3 position2 = position + vector2;
				_transform.position = position2;
				if (_hasBounds)
				{
					_cameraBounds.CalculateCameraBounds();
				}
			}
		}
	}

	private void PinchZoom()
	{
		Touch touch = Input.GetTouch(0);
		Touch touch2 = Input.GetTouch(1);
		Vector2 a = touch.position * _touchRatio;
		Vector2 a2 = touch2.position * _touchRatio;
		// World units per screen pixel for the current orthographic size.
		float num = _camera.orthographicSize / ((float)Screen.height / 2f);
		if (touch.phase == TouchPhase.Began || touch2.phase == TouchPhase.Began)
		{
			_startDistance = Vector3.Distance(a, a2);
			_previousDistance = Vector3.Distance(a, a2);
			_startZoom = _camera.orthographicSize;
			_initialMidpoint = new Vector2((touch2.position.x + touch.position.x) / 2f - (float)Screen.width / 2f, (touch2.position.y + touch.position.y) / 2f - (float)Screen.height / 2f);
			_initialSceenMidPoint = new Vector2(_transform.position.x, _transform.position.z) + _initialMidpoint * num;
		}
		Vector2 vector = new Vector2((touch2.position.x + touch.position.x) / 2f - (float)Screen.width / 2f, (touch2.position.y + touch.position.y) / 2f - (float)Screen.height / 2f);
		Vector3 position = _transform.position;
		position.x = _initialSceenMidPoint.x - vector.x * num;
		position.z = _initialSceenMidPoint.y - vector.y * num;
		_transform.position = position;
		float num2 = Vector3.Distance(a, a2);
		float num3 = _previousDistance - num2;
		_previousDistance = num2;
		float num4 = _startDistance - num2;
		// Ignores distance jitter below 0.05 per frame to avoid zoom flicker.
		if (Math.Abs(num3) > 0.05f)
		{
			// Zoom follows total distance change from the pinch start: shrinking 100 units at
			// speed 0.03 adds 3 to the size.
			_camera.orthographicSize = _startZoom + num4 * _zoomSpeed;
			_camera.orthographicSize = Mathf.Clamp(_camera.orthographicSize, _minZoom, _maxZoom);
		}
		// Bounds are refreshed for the new size; clamping is left to the caller.
		if (_hasBounds)
		{
			_cameraBounds.CalculateCameraBounds();
		}
	}
}
