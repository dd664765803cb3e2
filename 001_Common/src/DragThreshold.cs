using UnityEngine;

[RequireComponent(typeof(UnityEngine.EventSystems.EventSystem))]
public class DragThreshold : MonoBehaviour
{
	[SerializeField]
	[Tooltip("The drag threshold in pixels based upon the target resolution")]
	private float _cmDragThreshold = 0.2f;

	private void Awake()
	{
		// Converts centimetres to pixels: 0.2 cm at 254 dpi rounds to 20. A screen that reports no
		// dpi is taken at ResolutionUtils' fallback dpi.
		GetComponent<UnityEngine.EventSystems.EventSystem>().pixelDragThreshold = ResolutionUtils.CmToPixels(_cmDragThreshold);
	}
}
