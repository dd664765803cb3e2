/*
 * Sets the orthographic size once at Awake, including in edit mode, from a curve keyed by aspect
 * ratio.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraAspect : MonoBehaviour
{
	[SerializeField] AnimationCurve _zoomCurve;
	void Awake()
	{
		var targetCamera = GetComponent<Camera>();
		var targetOrtographicSize = _zoomCurve.Evaluate(targetCamera.aspect);
		targetCamera.orthographicSize = targetOrtographicSize;
	}
}
