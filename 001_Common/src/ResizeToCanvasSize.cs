/*
 * Stretches this rect to the enclosing canvas's width, height, or both, depending on the _x and _y
 * flags. Start waits until the canvas width is non-zero and then copies only the selected axes.
 */
using System;
using System.Collections;
using UnityEngine;

public class ResizeToCanvasSize : MonoBehaviour
{
    #region Unity Properties
    [SerializeField]
    private Boolean _x;
    [SerializeField]
    private Boolean _y;
    #endregion

    private IEnumerator Start()
    {
        RectTransform canvasRect = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
        RectTransform t = transform as RectTransform;
        // If there is no RectTransform, the coroutine ends without resizing anything.
        if (t == null || canvasRect == null)
        {
            yield break;
        }

        yield return new WaitUntil(() => !Mathf.Approximately(canvasRect.sizeDelta.x, 0));

        t.sizeDelta = new Vector2(
            _x ? canvasRect.sizeDelta.x : t.sizeDelta.x,
            _y ? canvasRect.sizeDelta.y : t.sizeDelta.y);
    }
}
