/*
 * Fires the Animate trigger on a repeating countdown whose interval and playback speed follow a
 * percentage.
 */
using UnityEngine;

public class ItemButtonAnimation : MonoBehaviour
{
	private float _currentActionTime;

	private float _currentTargetTime;

	[SerializeField]
	private float _minActionTime;

	[SerializeField]
	private float _maxActionTime;

	[SerializeField]
	private float _minAnimationSpeed;
	[SerializeField]
	private float _maxAnimationSpeed;

	[SerializeField]
	private Animator _itemAnimator;

	void Awake()
	{
		_currentActionTime = _maxActionTime;
	}

	void Update()
	{
		_currentActionTime -= Time.deltaTime;
		if(_currentActionTime <= 0)
		{
			_itemAnimator.SetTrigger("Animate");
			_currentActionTime = _currentTargetTime;
		}
	}

	public void UpdateActionTime(float percentage)
	{
		float difference = _maxActionTime - _minActionTime;
		// Percentage 0 gives the shortest interval and the fastest speed. With a 1 to 5 s range,
		// 0.5 gives 3 s.
		_currentTargetTime = _minActionTime + difference * percentage;
		// Min shortens a pending wait at once but never lengthens it.
		_currentActionTime = Mathf.Min(_currentActionTime, _currentTargetTime);
		_itemAnimator.speed = _minAnimationSpeed + ((1-percentage) * (_maxAnimationSpeed-_minAnimationSpeed));
	}
}
