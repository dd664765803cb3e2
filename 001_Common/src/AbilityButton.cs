/*
 * Runs the ability button's state each frame. Update ramps a displayed charge toward the player's
 * stored charge, fills a radial image with it, and keeps the name and icon in step with the combat
 * manager's ability sword. The button is switched on when charge has reached the threshold, the
 * ability is available, and combat is engaged or the ability is primed. Charge arrives through
 * IncreaseAbilityCharge, which halves it while a duff is active and caps it at the threshold;
 * Refill zeroes the charge and animates it back to full. EnableAbility applies every on/off
 * change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using SVGImporter;
using TMPro;

public class AbilityButton : MonoBehaviour
{
    [SerializeField]
    CombatManager _combatManager;

    [SerializeField]
    Button _button;

    [SerializeField]
    Image _radialImage;

    [SerializeField]
    GameObject _enabledContainer;

    [SerializeField]
    TMP_Text _abilityName;

    [SerializeField]
    SVGImage _abilityIcon;

    [SerializeField]
    AbilityBarAnimation _abilityBarInfo;
    
    [SerializeField]
    ParticleSystem _abilityReadyFx;

    [SerializeField]
    AudioClip _chargedSFX;

    [SerializeField]
    PauseController _pauseController;

    Animator _iconAnimator;
    /// <summary>
    /// Set after the charged sound plays; ResetCooldown clears it so the sound can play on the next
    /// full charge.
    /// </summary>
    bool _chargeNotificationPlayed;
    Animator _abilityBarInfoAnimator;
    /// <summary>
    /// Last state passed to EnableAbility, used to skip repeated calls with the same value; starts
    /// false.
    /// </summary>
    bool _abilityEnabled;

    // We use this for smooth ramping.
    float _currentCharge = -1f;

    int _animatorIsActive = Animator.StringToHash("isActive");
    int _inHash = Animator.StringToHash("In");
    int _outHash = Animator.StringToHash("Out");

    UnityEvent _onAbilityReady = new UnityEvent();

    public UnityEvent OnAbilityReady
    {
        get
        {
            return _onAbilityReady;
        }
    }

    void Awake()
    {
        _iconAnimator = _abilityIcon.GetComponent<Animator>();
        _abilityBarInfoAnimator = _abilityBarInfo.GetComponent<Animator>();

        // Paired with the unsubscribe in OnDestroy so the controller keeps no handler for a
        // destroyed button.
        _pauseController.OnPauseUpdated += OnPause;
    
    }

    void OnDestroy()
    {
        // The Unity null check is also false for a controller that was already destroyed, so
        // teardown order does not matter.
        if(_pauseController != null)
        {
            _pauseController.OnPauseUpdated -= OnPause;
        }
    }

    void Update()
    {
        EncounterSword equipedSword = _combatManager.AbilitySword;

        // No sword, can't be ready.
        if (equipedSword == null)
        {
            EnableAbility(false);
           return;
        }

        float abilityChargeThreshold = TelmeRix.Player.Instance.AbilityChargeThreshold;

        // Smoothly ramp up fill amount.
        if (!Mathf.Approximately(_currentCharge, TelmeRix.Player.Instance.AbilityCharge))
        {
            // The displayed charge steps one unit per frame toward the stored charge, or half a
            // unit upward while a duff is active. For example, from 0 to a stored 30 takes 30
            // frames, or 60 under a duff; the initial -1 becomes 0 on the first step.
            if (TelmeRix.Player.Instance.AbilityCharge > _currentCharge)
            {
                float fillSpeed = _combatManager.IsDuffActive ? 0.5f : 1f;
                _currentCharge += fillSpeed;

            }

            if (TelmeRix.Player.Instance.AbilityCharge < _currentCharge)
            {
                _currentCharge -= 1f;
            }

            // Fill is the displayed charge as a fraction of the threshold, clamped to 0..1; for
            // example, 45 of 60 gives 0.75, and the initial -1 gives 0.
            _radialImage.fillAmount = Mathf.Clamp(_currentCharge / abilityChargeThreshold, 0f, 1f);
        }

        // Is the ability ready to be used?
        bool abilityReady = _currentCharge >= abilityChargeThreshold && _combatManager.IsAbilityAvailable;

        TelmeRix.Sword sword = equipedSword.Sword;
        // The name label doubles as a change detector: it differs on the first frame and whenever
        // the ability sword changes.
        if (!_abilityName.text.Equals(sword.ActiveName))
        {
            _abilityName.text = sword.ActiveName;

            // If the ability is already ready, the Out and In triggers replay the info bar with
            // the new sword's title and description.
            if (abilityReady)
            {
                _abilityBarInfoAnimator.SetTrigger(_outHash);
                _abilityBarInfoAnimator.SetTrigger(_inHash);

                _abilityBarInfo.SetInfo(sword.ActiveName, sword.ActiveDescription);
            }
        }

        // Set the icon.
        SVGAsset activeIcon = _combatManager.AbilityIcon;
        // Assigns only when an icon exists and differs, so the graphic is not reassigned every
        // frame.
        if (activeIcon != null && _abilityIcon.vectorGraphics != activeIcon)
        {
            _abilityIcon.vectorGraphics = activeIcon;
        }

        // Turn off button if can't engage.
        if (!_combatManager.IsEngaged && !_combatManager.AbilityPrimed)
        {
            // Outside engagement, a primed ability still goes through the readiness check in the
            // else branch.
            EnableAbility(false);
        }
        else
        {
            EnableAbility(abilityReady);
        }
    }

    void OnPause(bool paused)
    {
        // Only pausing acts here; on the next Update the button state is worked out again.
        if(paused)
        {
            EnableAbility(false);
        }
    }

    public void PrimeAbility()
    {
        _combatManager.PrimeAbility();
    }

    public void ResetCooldown()
    {
        // Allow the notification to play again
        _chargeNotificationPlayed = false;

        // Hiding the bar here is separate from EnableAbility, which never hides it.
        _abilityBarInfo.Hide();
    }

    public void Refill()
    {
        // Resetting the displayed charge makes Update ramp the fill back up behind the coroutine.
        _currentCharge = 0f;

        EnableAbility(false);

        StartCoroutine(RefillCharge());
    }

    IEnumerator RefillCharge()
    {
        TelmeRix.Player.Instance.AbilityCharge = 0f;
        float threshold = TelmeRix.Player.Instance.AbilityChargeThreshold;
        // Stored charge grows by threshold / 0.3 per second, so it is full in about 0.3 s; for
        // example, a threshold of 60 grows by 200 per second.
        float duration = 0.3f;

        while (TelmeRix.Player.Instance.AbilityCharge < threshold)
        {
            TelmeRix.Player.Instance.AbilityCharge += Time.deltaTime * threshold * (1f / duration);

            yield return null;
        }

        // The last frame usually overshoots, so the charge is snapped to exactly the threshold.
        TelmeRix.Player.Instance.AbilityCharge = threshold;
    }


    /// <summary>
    /// Adds scaled charge: an increase of 10 adds 5 while a duff is active. Reaching or passing the
    /// threshold caps the charge there, enables the button and plays the charged sound once per
    /// cooldown.
    /// </summary>
    public void IncreaseAbilityCharge( float increase, bool hasStrongerElement )
    {
        float fillSpeed = _combatManager.IsDuffActive ? 0.5f : 1f;
        TelmeRix.Player.Instance.AbilityCharge += increase * fillSpeed;

        float abilityChargeThreshold = TelmeRix.Player.Instance.AbilityChargeThreshold;
        if (TelmeRix.Player.Instance.AbilityCharge >= abilityChargeThreshold)
        {
            TelmeRix.Player.Instance.AbilityCharge = abilityChargeThreshold;
            EnableAbility(true);
            if (!_chargeNotificationPlayed)
            {
                SoundManager.PlaySfx(_chargedSFX, 1f);
                _chargeNotificationPlayed = true;
            }
        }
    }

    void EnableAbility(bool value)
    {
        // Update calls this every frame, so the early return keeps the event, the bar animation
        // and the effects from firing repeatedly.
        if (value == _abilityEnabled)
        {
            return;
        }
        _abilityEnabled = value;

        _button.interactable = value;

        _enabledContainer.SetActive(value);

        _iconAnimator.SetBool(_animatorIsActive, value);

        // Switching on raises OnAbilityReady, shows the info bar for the current ability sword and
        // starts the ready effect. Switching off stops the effect and clears its particles.
        if (value)
        {
            _onAbilityReady.Invoke();
            _abilityBarInfo.Show(_combatManager.AbilitySword);

            if (!_abilityReadyFx.isPlaying) _abilityReadyFx.Play(true);
        }
        else if (_abilityReadyFx.isPlaying)
        {
            _abilityReadyFx.Stop(true);
            _abilityReadyFx.Clear(true);
        }
    }

    IEnumerator WaitAndDo(float duration, Action callback)
    {
        // Waits through Yielders.Wait for the given duration, then calls the callback if one was
        // given.
        yield return Yielders.Wait(duration);

        if (callback != null) callback();
    }
}
