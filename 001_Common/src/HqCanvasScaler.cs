/*
 * On a landscape camera, this widens the canvas rect so that its width equals its height times the
 * aspect ratio. For example, a height of 1080 at 16:9 gives 1920. A portrait or square aspect, or
 * a missing camera, leaves the size unchanged.
 */
using UnityEngine;

[RequireComponent(typeof(Canvas))]
public class HqCanvasScaler : MonoBehaviour
{
    [SerializeField]
    private Camera _camera;

    private void Awake()
    {
        if (_camera == null)
        {
            return;
        }

        float aspect = _camera.aspect;
        if (aspect > 1.0f)
        {
            RectTransform rectTransform = GetComponent<RectTransform>();
            rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.y * aspect, rectTransform.sizeDelta.y);
        }
    }
}
