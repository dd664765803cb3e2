/*
 * Pans the camera with one finger and lets it glide after release. Update applies the drag first,
 * then DecelerateMovement samples the drag velocity or decays the glide, and finally the optional
 * CameraBounds clamps the result. A drag starts only when the touch begins where the EventSystem
 * raycast hits nothing on layer 5. Any touch count other than one cancels the drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Camera))]
public class CameraPanning : MonoBehaviour
{
	[SerializeField]
	private CameraBounds _bounds;

	private Transform _transform;

	private Camera _camera;

	private Vector3 _startTouchPosition;

	private Vector3 _startWorldPosition;

	private Vector3 _prevWorldPosition;

	[SerializeField]
	[Range(0f, 1f)]
	[Tooltip("The slowdown of the acceleration of the camera")]
	private float _inertia = 0.135f;

	/// <summary>
	/// A value of -1 means no drag is active; any other value is the id of the finger being
	/// followed.
	/// </summary>
	private int _fingerId = -1;

	private Vector3 _velocity = Vector3.zero;

	private void Awake()
	{
		_transform = transform;
		_camera = GetComponent<Camera>();
	}

	private void Update()
	{
		UpdateTouch();
		DecelerateMovement();
		if (_bounds)
		{
			_bounds.Clamp();
		}
	}

	private void UpdateTouch()
	{
		if (Input.touchCount == 1)
		{
			TouchPress();
		}
		else
		{
			_fingerId = -1;
		}
	}

	private void TouchPress()
	{
		TouchPhase phase = Input.GetTouch(0).phase;
		if (phase == TouchPhase.Began)
		{
			if (!IsPointerOnCanvasElement(Input.GetTouch(0).position))
			{
				OnBeginMove(Input.GetTouch(0).position, Input.GetTouch(0).fingerId);
			}
		}
		else if (phase == TouchPhase.Moved)
		{
			if (_fingerId != -1)
			{
				OnMove(Input.GetTouch(0).position, Input.GetTouch(0).fingerId);
			}
		}
		else if (phase == TouchPhase.Ended && _fingerId != -1)
		{
			OnEndMove();
		}
	}

	private void OnBeginMove(Vector2 touchPosition, int fingerId)
	{
		_fingerId = fingerId;
		_startTouchPosition = touchPosition;
		_startWorldPosition = _transform.position;
		_velocity = Vector3.zero;
	}

	private void OnEndMove()
	{
		_fingerId = -1;
	}

	private void OnMove(Vector3 pos, int fingerId)
	{
		if (_fingerId == fingerId)
		{
			// The world point under the finger stays fixed: the camera moves opposite to the
			// finger's world displacement since the drag began, with height ignored.
			Vector3 offset = _camera.ScreenToWorldPoint(pos) - _camera.ScreenToWorldPoint(_startTouchPosition);
			offset.y = 0f;
			offset *= -1f;
			_transform.position = _startWorldPosition + offset;
		}
		else
		{
			OnEndMove();
		}
		if (Input.touchCount > 1)
		{
			OnEndMove();
		}
	}

	private void DecelerateMovement()
	{
		// Uses unscaled time, so gliding ignores Time.timeScale. It is doubled for both the decay
		// exponent and the velocity sampling.
		float deltaTime = Time.unscaledDeltaTime * 2f;
		if (Input.touchCount > 1)
		{
			_velocity = Vector3.zero;
		}
		if (_fingerId == -1 && _velocity != Vector3.zero && Input.touchCount == 0)
		{
			Vector3 position = _transform.position;
			for (int i = 0; i < 3; i++)
			{
				if (_inertia > 0.001f)
				{
					// Each axis decays by inertia^deltaTime, about 0.936 per 60 fps frame at
					// 0.135. Components below 0.1 are zeroed so the glide comes to an end.
					_velocity[i] *= Mathf.Pow(_inertia, deltaTime);
					if (Mathf.Abs(_velocity[i]) < 0.1f)
					{
						_velocity[i] = 0f;
					}
					position[i] += _velocity[i] * deltaTime;
				}
				else
				{
					_velocity[i] = 0f;
				}
			}
			if (_velocity != Vector3.zero)
			{
				_transform.position = position;
			}
		}
		if (_fingerId != -1 && _inertia > 0.001f)
		{
			// While dragging, velocity is eased toward this frame's displacement rate, so the
			// release speed reflects recent motion rather than the whole drag.
			Vector3 frameVelocity = (transform.position - _prevWorldPosition) / deltaTime;
			_velocity = Vector3.Lerp(_velocity, frameVelocity, deltaTime * 10f);
		}
		if (_transform.position != _prevWorldPosition)
		{
			_prevWorldPosition = _transform.position;
		}
	}

	private bool IsPointerOnCanvasElement(Vector2 pointerPosition)
	{
		PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
		pointerEventData.position = pointerPosition;
		System.Collections.Generic.List<RaycastResult> results = new System.Collections.Generic.List<RaycastResult>();
		EventSystem.current.RaycastAll(pointerEventData, results);
		for (int i = 0; i < results.Count; i++)
		{
			// Only hits on layer 5 block a drag from starting.
			if (results[i].gameObject.layer == 5)
			{
				return true;
			}
		}
		return false;
	}
}
