/*
 * Shows one duff's icon with a radial fill that drains as the caller feeds elapsed time into
 * UpdateTimer, and hides once that time passes the duff's duration.
 */
using UnityEngine;
using SVGImporter;
using UnityEngine.UI;

public class DuffIndicator : MonoBehaviour
{
    public DuffIndicator()
    {

    }

    #region Unity fields

    [SerializeField]
    private GameObject _container;

    [SerializeField]
    private Image _radial;

    [SerializeField]
    private SVGImage _icon;

    #endregion

    private void Start()
    {
      _transform = GetComponent<RectTransform>();
    }

    private RectTransform _transform;

    public bool DuffIsActive { get { return _container.activeSelf; } }

    private float _timer;
    private float _duration;

    public void UpdateTimer(float timer)
    {
        // A zero duration, whether after expiry or before any SetDuff, makes timer updates do
        // nothing.
        if (_duration > 0)
        {
            _timer = timer;
            if (_timer > _duration)
            {
                _duration = 0;
                SetVisible(false);
                return;
            }

            // The fill runs from 1 down to 0; with a 4-second duration, a timer of 1 gives 0.75.
            _radial.fillAmount = 1f - _timer / _duration;
        }
    }

    public void SetPosition(Vector3 position)
    {
        _transform.position = position;
    }

    public void SetVisible(bool value)
    {
        _container.SetActive(value);
    }

    public void SetDuff(Duff duff)
    {
        // A duff without an icon hides the indicator, but its duration still starts.
        SetVisible(duff.Icon != null);

        _icon.vectorGraphics = duff.Icon;
        _duration = duff.Duration;
        _timer = 0;
    }
}
