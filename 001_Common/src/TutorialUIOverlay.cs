using System;
using UnityEngine;

/// <summary>
/// Tutorial steps shown over the screen: a dark overlay with a circle or square hole over what the
/// step is about, and the step's own content (its text, an arrow). It starts hidden; each
/// NextState shows the next step, and after the last step the overlay is hidden again.
/// </summary>
public class TutorialUIOverlay : MonoBehaviour
{
    [Serializable]
    private class OverlayState
    {
        [Tooltip("What the hole is put over; none shows no hole")]
        public RectTransform Target;

        public TutorialOverlayShape Shape;

        public Vector2 HoleSize = new Vector2(200f, 200f);

        public GameObject Content;
    }

    [SerializeField]
    private CanvasGroup _canvasGroup;

    [SerializeField]
    private RectTransform _circleHole;

    [SerializeField]
    private RectTransform _squareHole;

    [SerializeField]
    private OverlayState[] _states;

    private int _stateIndex = -1;

    private void Awake()
    {
        for (int i = 0; i < _states.Length; i++)
        {
            _states[i].Content.SetActive(false);
        }

        SetVisible(false);
    }

    public void NextState()
    {
        if (_stateIndex >= 0 && _stateIndex < _states.Length)
        {
            _states[_stateIndex].Content.SetActive(false);
        }

        _stateIndex++;

        if (_stateIndex >= _states.Length)
        {
            SetVisible(false);
            return;
        }

        OverlayState state = _states[_stateIndex];
        RectTransform hole = state.Shape == TutorialOverlayShape.CIRCLE ? _circleHole : _squareHole;

        _circleHole.gameObject.SetActive(state.Target != null && hole == _circleHole);
        _squareHole.gameObject.SetActive(state.Target != null && hole == _squareHole);

        if (state.Target != null)
        {
            hole.position = state.Target.position;
            hole.sizeDelta = state.HoleSize;
        }

        state.Content.SetActive(true);
        SetVisible(true);
    }

    private void SetVisible(bool value)
    {
        // While shown, the overlay takes the taps, so the step is read before the map is used again.
        _canvasGroup.alpha = value ? 1f : 0f;
        _canvasGroup.blocksRaycasts = value;
        _canvasGroup.interactable = value;
    }
}
