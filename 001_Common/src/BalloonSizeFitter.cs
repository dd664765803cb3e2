/*
 * Sizes a balloon to fit its text. Each frame, and only when the text rect's sizeDelta differs
 * from the last one seen, it picks the text alignment by height and sets its own height to the
 * text height plus an offset.
 */
using TMPro;
using UnityEngine;

[ExecuteInEditMode]
public class BalloonSizeFitter : MonoBehaviour
{
    [SerializeField] private TMP_Text _target;

    private RectTransform _targetTransform;
    private RectTransform _rectTransform;

    [SerializeField] private float _minSize = 100;
    [SerializeField] private float _minChangeSize = 301f;
    [SerializeField] private float _offset = 38;
    private Vector2 _lastSize = Vector2.zero;

    private void Start()
    {
        _rectTransform = (RectTransform) transform;
        _targetTransform = _target.rectTransform;
    }

    private void Update()
    {
        if (_targetTransform == null)
        {
            return;
        }

        if (_lastSize == _targetTransform.sizeDelta)
        {
            return;
        }

        _lastSize = _targetTransform.sizeDelta;

        if (_targetTransform.rect.height > _minChangeSize)
        {
            _target.alignment = TextAlignmentOptions.TopLeft;
            Resize();
        }
        else if (_targetTransform.rect.height <= _minChangeSize)
        {
            _target.alignment = TextAlignmentOptions.Top;
            Resize();
        }
    }

    private void Resize()
    {
        Vector2 size = _rectTransform.sizeDelta;
        // With the defaults, a 60-high text gives 100 + 38 = 138 and a 200-high one gives 238. The
        // width is kept as it was.
        size.y = Mathf.Max(_minSize, _targetTransform.rect.height) + _offset;

        _rectTransform.sizeDelta = size;
    }
}
