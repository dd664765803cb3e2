/*
 * Runs the full-screen cinematic for a hero's sword ability in combat. Prime greys the background,
 * hides the UI and both heroes' swords, shows target indicators and turns on the portrait for the
 * active hero. Activate then resolves targets from the ability's AbilityTarget and starts the
 * AnimationSequence coroutine. That coroutine plays the sword's sound and voice, steps the
 * animators through timed waits and triggers the ability. It then calls OnAbilityDone, which
 * undoes the prime, invokes the caller's callback and restores the pause button. Enemies can raise
 * PrematureHideBackground so the background closes before the ability lands instead of after it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class AbilitySequence : MonoBehaviour
{
    #region Serialised Fields
    [Header("UI")]
    [SerializeField] private ItemBar _itemBar;
    [SerializeField] private Animator _topBar;

    [SerializeField] private AbilityCinematic _cinematic;

    [SerializeField]
    private CanvasGroup _healthbars;

    [Header("Swords")]
    [SerializeField] private SVGImporter.SVGRenderer _swordProhyas;
    [SerializeField] private SVGImporter.SVGRenderer _swordVambre;

    [Header("Cinematic")]
    [SerializeField]
    private Animator _battleAnimator;
    [SerializeField]
    private Animator _fullScreenHeroAnimator;
    [SerializeField]
    private Animator _fullScreenProhyas;
    [SerializeField]
    private Animator _fullScreenVambre;

    [SerializeField]
    private Animator _overlayAnimator;

    [SerializeField]
    private GameObject _pauseButton;

    [Header("Background")]
    [SerializeField]
    private AbilityBackgroundAnimation _abilityBackgroundAnimation;
    [SerializeField]
    private SpriteRenderer _normalBackground;

    [Header("Logic")]
    [SerializeField]
    private CombatManager _combatManager;
    [SerializeField]
    private EncounterManager _encounterManager;
    #endregion

    #region Private static
    private static readonly int _animationShow = Animator.StringToHash("Show");
    private static readonly int _animationShown = Animator.StringToHash("Shown");
    private static readonly int _animationPresentSword = Animator.StringToHash("PresentSword");
    private static readonly int _animationFade = Animator.StringToHash("Fade");
    #endregion

    #region Private fields
    private Action _onAbilitySequenceDone;
    /// <summary>
    /// True between Prime and RemovePrime; UpdateTargets only redraws indicators while it is set.
    /// </summary>
    private bool _primed;
    #endregion

    #region Public fields
    /// <summary>
    /// A counter rather than a flag: RexEnemy and SuckerPunchEnemy add one in Set and take one away
    /// in Die, and any value above zero makes AnimationSequence hide the background early.
    /// </summary>
    public int PrematureHideBackground { get; set; }
    /// <summary>
    /// Raised with true by Prime and with false by RemovePrime through SetAbilityBackground;
    /// enemies with mask sprites listen so they grey along with the normal background.
    /// </summary>
    public UnityEventExt.BoolEvent OnPrimeAbility = new UnityEventExt.BoolEvent();
    #endregion

    #region Unity Methods
    private void Start()
    {
        // Both portraits stay hidden until SetHero turns on the one for the active hero.
        _fullScreenProhyas.gameObject.SetActive(false);
        _fullScreenVambre.gameObject.SetActive(false);
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Enters ability targeting. It indexes Heroes[0] and Heroes[1] directly, so the combat manager
    /// must hold at least two heroes.
    /// </summary>
    public void Prime()
    {
        _primed = true;
        SetUIVisibility(false);

        SetAbilityBackground(true);

        SetTargetIndicators(true);
        _combatManager.Heroes[0].ShowSword(false);
        _combatManager.Heroes[1].ShowSword(false);

        // SetHero is the only place that activates a portrait object, so Prime has to run before
        // Activate for the PresentSword trigger in AnimationSequence to reach an active portrait.
        SetHero(_combatManager.ActiveHero);
    }

    public void RemovePrime()
    {
        _primed = false;
        SetUIVisibility(true);

        SetAbilityBackground(false);
        SetTargetIndicators(false);
        _combatManager.Heroes[0].ShowSword(true);
        _combatManager.Heroes[1].ShowSword(true);
    }

    public void Activate(EncounterPawn selectedTarget, Action onAbilitySequenceDone)
    {
        // Stored before the null check so the callback still fires through OnAbilityDone when
        // there is no active hero.
        _onAbilitySequenceDone = onAbilitySequenceDone;

        SetTargetIndicators(false);

        EncounterHero encounterHero = _combatManager.ActiveHero;

        if (encounterHero == null)
        {
            OnAbilityDone();
            return;
        }

        // Targets are fixed at this point; changes to the alive lists during the animation don't
        // change who is hit.
        EncounterPawn[] targets = GetTargets(selectedTarget).ToArray();

        StartCoroutine(AnimationSequence(encounterHero, targets));
    }

    /// <summary>
    /// Only adds indicators for the pawns that are alive now and doesn't clear earlier ones.
    /// </summary>
    public void UpdateTargets()
    {
        if (!_primed)
        {
            return;
        }
        SetTargetIndicators(true);
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Time before OnAbilityDone is AbilityActivateTime + 0.25 + 1 + the duration returned by
    /// TriggerAbility + 1.5 seconds; e.g. an activate time of 2 and a duration of 1 give 5.75
    /// seconds.
    /// </summary>
    private IEnumerator AnimationSequence(EncounterHero hero, EncounterPawn[] targets)
    {
        TelmeRix.Sword sword = hero.Sword.Sword;

        SoundManager.PlaySfx(sword.AbilityClip, 1f);

        _pauseButton.SetActive(false);
        
        hero.SetAbilityState(true);

        _abilityBackgroundAnimation.Show();

        _battleAnimator.SetBool(_animationShown, false);
        _fullScreenHeroAnimator.SetBool(_animationShown, true);

        // Heroes[0] maps to the Prohyas portrait and any other hero to the Vambre one, the same
        // split SetHero uses.
        if (hero == _combatManager.Heroes[0])
        {
            _fullScreenProhyas.SetTrigger(_animationPresentSword);
        }
        else
        {
            _fullScreenVambre.SetTrigger(_animationPresentSword);
        }

        // Health bars are invisible while the sword presentation plays and come back once
        // AbilityActivateTime has passed.
        ShowHealthbars(false);

        SoundManager.PlayVoice(sword.SwordVoiceOver);

        yield return Yielders.Wait(sword.AbilityActivateTime);

        ShowHealthbars(true);

        _battleAnimator.SetBool(_animationShown, true);

        _overlayAnimator.SetTrigger(_animationFade);

        yield return Yielders.Wait(0.25f);

        _fullScreenHeroAnimator.SetBool(_animationShown, false);

        // Exactly one of this check and the later one runs Hide: here, early, when the counter is
        // positive, otherwise after the ability finishes.
        if (PrematureHideBackground > 0)
        {
            _abilityBackgroundAnimation.Hide();
        }

        yield return Yielders.Wait(1f);

        float duration = hero.TriggerAbility(_combatManager, targets);

        yield return Yielders.Wait(duration);

        yield return Yielders.Wait(1.5f);

        hero.SetAbilityState(false);

        // Turned off again so the next Prime starts with both portraits hidden, as after Start.
        _fullScreenProhyas.gameObject.SetActive(false);
        _fullScreenVambre.gameObject.SetActive(false);

        if (PrematureHideBackground <= 0)
        {
            _abilityBackgroundAnimation.Hide();
        }

        OnAbilityDone();
    }

    private void SetHero(EncounterHero hero)
    {
        TelmeRix.Sword sword = hero.Sword.Sword;

        if (hero == _combatManager.Heroes[0])
        {
            _fullScreenProhyas.gameObject.SetActive(true);
            _fullScreenVambre.gameObject.SetActive(false);
            _swordProhyas.vectorGraphics = sword.GameGraphic;
        }
        else
        {
            _fullScreenProhyas.gameObject.SetActive(false);
            _fullScreenVambre.gameObject.SetActive(true);
            _swordVambre.vectorGraphics = sword.GameGraphic;
        }
    }

    /// <summary>
    /// Also called directly from Activate when there is no active hero, so it doesn't rely on the
    /// coroutine having run.
    /// </summary>
    private void OnAbilityDone()
    {
        RemovePrime();

        if (_onAbilitySequenceDone != null)
        {
            _onAbilitySequenceDone();
        }

        _pauseButton.SetActive(true);
    }
    
    private void SetUIVisibility(bool value)
    {
        // The item bar button is left alone until TutorialIndex reaches 3.
        if (TelmeRix.Player.Instance.TutorialIndex >= 3) {
            _itemBar.HideButton(!value);
        }
        // The top bar animator is only driven while its object is active in the hierarchy.
        if (_topBar.gameObject.activeInHierarchy)
        {
            _topBar.SetBool(_animationShow, value);
        }
    }

    private void ShowHealthbars(bool value)
    {
        _healthbars.alpha = value ? 1 : 0;
    }

    private void SetAbilityBackground(bool value)
    {
        OnPrimeAbility.Invoke(value);
        _normalBackground.color = value ? Color.grey : Color.white;

        _cinematic.Show(value);
    }

    private void SetTargetIndicators(bool value)
    {
        // Hiding clears every participant, dead or alive; showing goes through
        // SetAbilityTargetIndicators, which marks only alive pawns.
        if (!value)
        {
            for (int i = 0; i < _combatManager.Participants.Count; i++)
            {
                _combatManager.Participants[i].ShowIndicator(false);
            }
        }
        else
        {
            SetAbilityTargetIndicators();
        }
    }

    private void SetAbilityTargetIndicators()
    {
        EncounterHero encounterHero = _combatManager.ActiveHero;

        ActiveAbility ability = encounterHero.Sword.ActiveAbility;

        bool targetEnemy = false;
        bool targetHero = false;

        // Special marks both sides; a Target value not listed here leaves both flags false, so no
        // indicator appears.
        switch (ability.Target)
        {
            case AbilityTarget.SingleEnemy: targetEnemy = true; break;
            case AbilityTarget.AllEnemy: targetEnemy = true; break;
            case AbilityTarget.SingleHero: targetHero = true; break;
            case AbilityTarget.AllHero: targetHero = true; break;
            case AbilityTarget.Special: targetEnemy = true; targetHero = true; break;
        }

        if (targetEnemy)
        {
            for (int i = 0; i < _combatManager.AliveEnemies.Count; i++)
            {
                _combatManager.AliveEnemies[i].ShowIndicator(true);
            }
        }

        if (targetHero)
        {
            for (int i = 0; i < _combatManager.AliveHeroes.Count; i++)
            {
                _combatManager.AliveHeroes[i].ShowIndicator(true);
            }
        }
    }

    /// <summary>
    /// Single-target and Special abilities return the selected pawn as given. The All cases collect
    /// alive pawns that are also IsAttackable, so with none attackable the list is empty. A Target
    /// value not listed also gives an empty list.
    /// </summary>
    private List<EncounterPawn> GetTargets(EncounterPawn selectedTarget)
    {
        EncounterHero encounterHero = _combatManager.ActiveHero;

        ActiveAbility ability = encounterHero.Sword.ActiveAbility;

        var targets = new List<EncounterPawn>();

        switch (ability.Target)
        {
            case AbilityTarget.SingleEnemy:
                targets.Add(selectedTarget);
                break;
            case AbilityTarget.AllEnemy:
                foreach (Enemy enemy in _combatManager.AliveEnemies)
                {
                    if (enemy.IsAttackable)
                    {
                        targets.Add(enemy);
                    }
                }
                break;
            case AbilityTarget.SingleHero:
                targets.Add(selectedTarget);
                break;
            case AbilityTarget.AllHero:
                foreach (EncounterHero hero in _combatManager.AliveHeroes)
                {
                    if (hero.IsAttackable)
                    {
                        targets.Add(hero);
                    }
                }
                break;
            case AbilityTarget.Special:
                targets.Add(selectedTarget);
                break;
        }

        return targets;
    }
    #endregion
}
