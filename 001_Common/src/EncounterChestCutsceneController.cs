/*
 * Runs the chest encounter. Awake equips both hero sword graphics, rolls how many hits the chest
 * takes, tints the transition image and, after _startDelay, fires the main animator's Start
 * trigger. SetRun(true) plays running dust with the swords hidden. SetRun(false) shows the swords
 * and either opens the chest at once or enables its click collider. Each ClickChest hits the chest
 * and plays both heroes' attacks until the hit count runs out, then opens it. EndCutscene plays
 * the open sound, and ShowLootScreen loads the LootScreen scene using the same color rule as
 * Awake.
 */
using System;
using System.Collections;
using TelmeRix;
using SVGImporter;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class EncounterChestCutsceneController : MonoBehaviour
{
    [Header("Cutscene stuff")]
    [SerializeField]
    private bool _skipHitSequence;
    [SerializeField]
    private Animator _animator;

    /// <summary>
    /// Trigger and bool names are hashed once per class, so animator calls pass ints instead of
    /// strings.
    /// </summary>
    private static readonly int _animationStart = Animator.StringToHash("Start");
    [SerializeField]
    private float _startDelay;
    [SerializeField]
    private float _endDelay;

    private static readonly int _animationRun = Animator.StringToHash("Run");

    private static readonly int _animationOpen = Animator.StringToHash("Open");

    private static readonly int _animationGetHit = Animator.StringToHash("GetHit");

    private static readonly int _animationAttack = Animator.StringToHash("Attack");

    [SerializeField]
    private GameObject _fingerTapPrefab;

    [SerializeField]
    private Screenshake _screenShake;

    [SerializeField]
    private Camera _camera;

    [Header("Prohyas stuff")]
    [SerializeField]
    private Animator _prohyasAnimator;

    [SerializeField]
    private GameObject _prohyasSword;

    [SerializeField]
    private SVGRenderer _prohyasSwordRenderer;

    [SerializeField]
    private ParticleSystem _prohyasDustParticleSystem;
    [SerializeField]
    private Transform _prohyasSlashPoint;

    [Header("Vambre stuff")]
    [SerializeField]
    private Animator _vambreAnimator;

    [SerializeField]
    private GameObject _vambreSword;

    [SerializeField]
    private SVGRenderer _vambreSwordRenderer;

    [SerializeField]
    private ParticleSystem _vambreDustParticleSystem;
    [SerializeField]
    private Transform _vambreSlashPoint;

    [Header("Chest stuff")]
    [SerializeField]
    private BoxCollider2D _chestClickCollider;

    [SerializeField]
    private Animator _chestAnimator;

    [SerializeField]
    private ParticleSystem _ChestPopParticleSystem;
    [SerializeField]
    private ParticleSystem _ChestPopParticleSystem2;
    [SerializeField]
    private ParticleSystem _ChestIdleParticleSystem;

    /// <summary>
    /// Hits left before the chest opens; rolled in Awake and counted down by ClickChest.
    /// </summary>
    private int _chestHealth;
    [SerializeField]
    private Vector2 _chestHealthRange = new Vector2(3, 10);

    [Header("Transition Stuff")]
    [SerializeField]
    private Image _transitionImage;
    [SerializeField]
    private Color _newColor;
    [SerializeField]
    private Color _upgradeColor;

    [Header("SoundStuff")]
    [SerializeField]
    private AudioClip _hit;
    [SerializeField]
    private AudioClip _open;
    [SerializeField]
    private AudioClip _anticipationMusic;
    [SerializeField]
    private AudioClip _openedMusic;

    private void Awake()
    {
        // Needs at least two heroes: index 0 supplies Prohyas's sword graphic and index 1 supplies
        // Vambre's.
        var heroes = Player.Instance.Party.Heroes;

        _prohyasSwordRenderer.vectorGraphics = heroes[0].GetSword(heroes[0].PrimarySword).GameGraphic;
        _vambreSwordRenderer.vectorGraphics = heroes[1].GetSword(heroes[1].PrimarySword).GameGraphic;

        // Clicks stay off until SetRun(false) enables them after the run.
        _chestClickCollider.enabled = false;

        // Integer Random.Range excludes the max, so the default (3, 10) gives 3 to 9 hits.
        _chestHealth = UnityEngine.Random.Range((int)_chestHealthRange.x, (int)_chestHealthRange.y);

        StartCoroutine(WaitAndDo(_startDelay, StartCutscene));

        // Uses the upgrade color if the player already owns the new sword and the new color
        // otherwise; DoShowLootScene chooses the same way, so the scene load uses the same color.
        _transitionImage.color = SwordCollection.Instance.ContainsSword(SwordLootScreen.NewSword) ? _upgradeColor : _newColor;

        SoundManager.PlaySfx(_anticipationMusic);
    }

    private void StartCutscene()
    {
        _animator.SetTrigger(_animationStart);
    }

    private void SetRun(bool running)
    {
        _prohyasAnimator.SetBool(_animationRun, running);
        _vambreAnimator.SetBool(_animationRun, running);

        _prohyasSword.SetActive(!running);
        _vambreSword.SetActive(!running);

        if (running)
        {
            _prohyasDustParticleSystem.Play();
            _vambreDustParticleSystem.Play();
        }
        else
        {
            // With the hit sequence skipped the chest opens straight away.
            if (_skipHitSequence)
            {
                _chestAnimator.SetTrigger(_animationOpen);
            }
            else
            {
                // Otherwise the player must tap the chest down, and ClickChest turns this off
                // again once it opens.
                _chestClickCollider.enabled = true;
            }

            _prohyasDustParticleSystem.Stop();
            _vambreDustParticleSystem.Stop();
        }
    }

    private void StartRunning()
    {
        SetRun(true);
    }

    private void StopRunning()
    {
        SetRun(false);
    }

    public void ClickChest()
    {
        // The tap effect spawns one unit along the camera ray through the mouse position.
        Ray ray = _camera.ScreenPointToRay(Input.mousePosition);
        Vector3 clickPos = ray.origin + ray.direction;

        Instantiate(_fingerTapPrefab, clickPos, Quaternion.identity);

        _chestAnimator.SetTrigger(_animationGetHit);
        _prohyasAnimator.SetTrigger(_animationAttack);
        _vambreAnimator.SetTrigger(_animationAttack);

        SoundManager.PlaySfx(_hit);

        _screenShake.DoPunch(0.1f);

        // The pre-decrement counts this click, so with health 3 the third tap opens the chest;
        // disabling the collider then stops further hits.
        if (--_chestHealth <= 0)
        {
            _chestAnimator.SetTrigger(_animationOpen);
            _chestClickCollider.enabled = false;

            SoundManager.PlaySfx(_openedMusic);
        }
    }

    public void PopChest()
    {
        _ChestPopParticleSystem.Play();
        _ChestPopParticleSystem2.Play();

        _ChestIdleParticleSystem.Stop();
    }

    public void EndCutscene()
    {
        // Reuses the Open hash on the cutscene animator, not on the chest's animator.
        _animator.SetTrigger(_animationOpen);

        SoundManager.PlaySfx(_open);
    }

    private void ShowLootScreen()
    {
        // A 0.1 s pause comes before the scene load starts.
        StartCoroutine(WaitAndDo(0.1f, DoShowLootScene));
    }

    private void DoShowLootScene()
    {
        SwordLootScreen.IsFromHQ = false;

        Color color = SwordCollection.Instance.ContainsSword(SwordLootScreen.NewSword) ? _upgradeColor : _newColor;

        SceneLoader.Instance.LoadScene("LootScreen", color);
    }

    /// <summary>
    /// Runs callback once after Yielders.Wait(waitTime); it is lost if the GameObject is
    /// deactivated or destroyed first, as with any coroutine.
    /// </summary>
    private IEnumerator WaitAndDo(float waitTime, Action callback)
    {
        yield return Yielders.Wait(waitTime);

        callback();
    }
}
