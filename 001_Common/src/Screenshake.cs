/*
 * Shakes the object around the position captured in Awake. Each LateUpdate offsets x and y
 * randomly, scaled by power and by the fraction of time left, so the shake fades linearly, then
 * snaps back at the end. A new call replaces any running shake.
 */
using UnityEngine;

public class Screenshake : MonoBehaviour
{
	private Vector3 _startPosition;
	private float _shakeTime;
	private float _maxShakeTime;
	private float _shakePower;

	private void Awake()
	{
		_startPosition = transform.position;
	}

	private void LateUpdate()
	{
		if (!(_shakeTime > 0f))
		{
			return;
		}
		float offsetX = Random.Range(-1f, 1f);
		float offsetY = Random.Range(-1f, 1f);
		Vector3 position = _startPosition + new Vector3(offsetX, offsetY, 0f) * (_shakePower * (_shakeTime / _maxShakeTime));
		_shakeTime -= Time.deltaTime;
		if (_shakeTime <= 0f)
		{
			position = _startPosition;
		}
		transform.position = position;
	}

	public void DoPunch(float shakePower = 0.2f)
	{
		DoShake(shakePower, 0.1f);
	}

	public void DoShake(float shakePower, float time)
	{
		_maxShakeTime = time;
		_shakeTime = time;
		_shakePower = shakePower;
	}
}
