/*
 * Displays a Statistic either as an image fill amount or by sliding a bar left by its missing
 * fraction, plus an optional Current/Maximum label.
 */
using TelmeRix;
using UnityEngine;
using UnityEngine.UI;

public class PlayerMenuHealthBar : MonoBehaviour
{
    [SerializeField] private bool _fill;
    [SerializeField] private RectTransform _bar;
    [SerializeField] private Text _text;

    private Image _fillImage;

    private void Awake()
    {
        if (_fill)
        {
            _fillImage = _bar.GetComponent<Image>();
        }
    }

    public void UpdateStats(Statistic stats)
    {
        if (_fill)
        {
            if (_fillImage == null)
            {
                _fillImage = _bar.GetComponent<Image>();
            }

            _fillImage.fillAmount = stats.Current / stats.Maximum;
        }
        else
        {
            Vector2 barPosition = _bar.anchoredPosition;
            // x runs from -width when empty to 0 when full. For example, a 200-wide bar at 30 of
            // 100 sits at -200 + 60 = -140.
            barPosition.x =
                -_bar.sizeDelta.x + _bar.sizeDelta.x * (stats.Current / stats.Maximum);
            _bar.anchoredPosition = barPosition;
        }

        if (_text)
        {
            _text.text = string.Format("{0}/{1}", stats.Current.FormatBigNumber(), stats.Maximum.FormatBigNumber());
        }
    }
}
