/*
 * Pinch-zooms an orthographic camera with exactly two fingers. When a pinch begins it records the
 * finger distance, the orthographic size and the world x/z under the fingers' midpoint. Each later
 * frame it places the camera so that anchor stays under the current midpoint, and sets the size
 * from the change in finger distance, clamped between _minZoom and _maxZoom. Screen y maps to
 * world z. A CameraBounds on the same object recomputes its limits after every pinch frame.
 */
using System;
using UnityEngine;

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

	private Vector2 _initialWorldMidpoint;

	[SerializeField]
	private float _minZoom = 3f;

	[SerializeField]
	private float _maxZoom = 20f;

	[SerializeField]
	private float _zoomSpeed = 0.03f;

	private void Awake()
	{
		_transform = transform;
		_cameraBounds = GetComponent<CameraBounds>();
		_hasBounds = _cameraBounds != null;
		_camera = GetComponent<Camera>();
		// Finger distances are measured against a 720-pixel-tall reference. For example, on a
		// 1440-pixel screen, 400 pixels count as 200, so pinch speed does not depend on
		// resolution.
		_touchRatio = _referenceHeight / Screen.height;
	}

	private void Update()
	{
		if (_camera.orthographic && Input.touchCount == 2)
		{
			PinchZoom();
		}
	}

	private void ScrollZoom()
	{
		if (!(Mathf.Abs(Input.GetAxis("Mouse ScrollWheel")) < 0.01f))
		{
			Rect rect = new Rect(0f, 0f, Screen.width, Screen.height);
			if (rect.Contains(Input.mousePosition))
			{
				Vector3 position = _transform.position;
				Vector3 mouseWorldPosition = _camera.ScreenToWorldPoint(Input.mousePosition);
				mouseWorldPosition.z = 0f;
				_camera.orthographicSize -= Input.GetAxis("Mouse ScrollWheel") * _zoomSpeed * 160f;
				_camera.orthographicSize = Mathf.Clamp(_camera.orthographicSize, _minZoom, _maxZoom);
				Vector3 offset = _camera.ScreenToWorldPoint(Input.mousePosition) - mouseWorldPosition;
				offset.z = 0f;
				offset *= -1f;
				_transform.position = position + offset;
				if (_hasBounds)
				{
					_cameraBounds.CalculateCameraBounds();
				}
			}
		}
	}

	private void PinchZoom()
	{
		Touch firstTouch = Input.GetTouch(0);
		Touch secondTouch = Input.GetTouch(1);
		Vector2 firstPosition = firstTouch.position * _touchRatio;
		Vector2 secondPosition = secondTouch.position * _touchRatio;
		// Gives world units per screen pixel, for example about 0.0185 for size 10 on a 1080-pixel
		// screen. It uses the size from before this frame's zoom.
		float unitsPerPixel = _camera.orthographicSize / (Screen.height / 2f);
		if (firstTouch.phase == TouchPhase.Began || secondTouch.phase == TouchPhase.Began)
		{
			_startDistance = Vector3.Distance(firstPosition, secondPosition);
			_previousDistance = Vector3.Distance(firstPosition, secondPosition);
			_startZoom = _camera.orthographicSize;
			// Measured from the screen centre in raw pixels, unlike the distances, which are
			// scaled by _touchRatio.
			_initialMidpoint = new Vector2((secondTouch.position.x + firstTouch.position.x) / 2f - Screen.width / 2f, (secondTouch.position.y + firstTouch.position.y) / 2f - Screen.height / 2f);
			_initialWorldMidpoint = new Vector2(_transform.position.x, _transform.position.z) + _initialMidpoint * unitsPerPixel;
		}
		Vector2 midpoint = new Vector2((secondTouch.position.x + firstTouch.position.x) / 2f - Screen.width / 2f, (secondTouch.position.y + firstTouch.position.y) / 2f - Screen.height / 2f);
		Vector3 position = _transform.position;
		position.x = _initialWorldMidpoint.x - midpoint.x * unitsPerPixel;
		position.z = _initialWorldMidpoint.y - midpoint.y * unitsPerPixel;
		_transform.position = position;
		float distance = Vector3.Distance(firstPosition, secondPosition);
		float distanceChange = _previousDistance - distance;
		_previousDistance = distance;
		// Spreading the fingers makes this negative, which lowers the size. For example, going
		// from 200 to 300 at speed 0.03 subtracts 3 from the starting size.
		float pinchChange = _startDistance - distance;
		// The size is written only when the distance moved more than 0.05 since the last frame,
		// but the position is updated every frame.
		if (Math.Abs(distanceChange) > 0.05f)
		{
			_camera.orthographicSize = _startZoom + pinchChange * _zoomSpeed;
			_camera.orthographicSize = Mathf.Clamp(_camera.orthographicSize, _minZoom, _maxZoom);
		}
		if (_hasBounds)
		{
			_cameraBounds.CalculateCameraBounds();
		}
	}
}
