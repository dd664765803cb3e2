/*
 * Shows the player's Splints total in a legacy Text, a TMP text, or both. It polls the total every
 * frame. When the total changes, it rewrites the text and, if the legacy Text has an Animator,
 * fires an Up or Down trigger.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using TelmeRix;

public class LootBag : MonoBehaviour
{

    [SerializeField]
    private Text _amount;
    [SerializeField]
    private TMP_Text _amountText;

    private Player _player;

    /// <summary>
    /// Last total that was shown. Comparing it with the player's current Splints detects changes
    /// between frames.
    /// </summary>
    private float _currentAmount;

    private Animator _textAnimator;

    private string _upText = "Up";
    private string _downText = "Down";
    /// <summary>
    /// True only when the legacy Text has an Animator. It is also cleared during each throttle
    /// window after a trigger.
    /// </summary>
    private bool _canAnimate = false;

    private void Awake()
    {
        _player = TelmeRix.Player.Instance;

        if (_amount || _amountText)
        {
            // Seeded here so the first frame doesn't count the starting balance as a change. It is
            // only seeded when at least one text is assigned.
            _currentAmount = _player.Splints;
            SetCurrency();
            if (_amount)
            {
                _textAnimator = _amount.GetComponent<Animator>();
                if (_textAnimator != null)
                {
                    _canAnimate = true;
                }
            }
        }
    }

    private void SetCurrency()
    {
        if (_amount)
        {
            _amount.text = _player.Splints.FormatCurrency();
        }
        if (_amountText)
        {
            _amountText.text = _player.Splints.FormatCurrency();
        }
    }

    void Update()
    {
        // With no text assigned this logs an error every frame.
        UpdateLoot();
    }

    public void UpdateLoot()
    {
        if (_amount != null || _amountText != null)
        {
            // Mathf.Approximately ignores float rounding noise, so only real changes pass.
            if (!Mathf.Approximately(_currentAmount, _player.Splints))
            {
                if (_canAnimate)
                {
                    // Cleared until the callback below, so the 0.16 second delay throttles
                    // triggers.
                    _canAnimate = false;
                    // Example: a total of 100 becoming 150 fires "Up"; 150 becoming 120 fires
                    // "Down".
                    if (_player.Splints > _currentAmount)
                    {
                        _textAnimator.SetTrigger(_upText);
                        StartCoroutine(WaitAndDo(.16f, delegate () { _canAnimate = true; }));
                    }
                    else
                    {
                        _textAnimator.SetTrigger(_downText);
                        StartCoroutine(WaitAndDo(.16f, delegate () { _canAnimate = true; }));
                    }
                }
                // The total and text update on every change, even when the animation is throttled,
                // so the display never lags behind.
                _currentAmount = _player.Splints;
                SetCurrency();
            }
        }
        else
        {
            Debug.LogError("No Text component added to the lootbag");
        }
    }

    private IEnumerator WaitAndDo(float duration, System.Action callback)
    {
        yield return Yielders.Wait(duration);
        callback.Invoke();
    }
}
