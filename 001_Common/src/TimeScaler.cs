/*
 * Writes the inspector time scale every frame, overriding other Time.timeScale changes.
 */
using UnityEngine;

public class TimeScaler : MonoBehaviour
{
	[SerializeField, Range(0.1f, 50), Tooltip("Time scale multiplier.")]
	float _timeScale = 1;

	void Update()
	{
		Time.timeScale = _timeScale;
	}
}
