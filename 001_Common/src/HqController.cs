/*
 * Runs the HQ hub's three pages, which sit 19.2 units apart on x. Index 0 is at −19.2, index 1 at
 * 0, and index 2 at 19.2, the sword collection page. Left and right clicks start a coroutine that
 * reveals the target page, eases the camera toward it over 0.5 s, and then leaves only that page's
 * raycaster and canvas group active. The _isScrolling flag and the hidden nav buttons stop a
 * second scroll from starting mid-move. Page analytics fire on start and on reaching the sword
 * page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TelmeRix;
using Miteza.Analytics;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Zenject;

public class HqController : MonoBehaviour
{
    #region Unity Properties
    [SerializeField]
    private Transform _cameraTransform;
    [SerializeField]
    private GameObject[] _buttons;
    [SerializeField]
    private GraphicRaycaster[] _raycasters;
    [SerializeField]
    private CanvasGroup[] _canvasGroups;
    [Header("Collection")]
    [SerializeField]
    private Animator _carouselAnimator;
    #endregion

    #region Public Properties
    /// <summary>
    /// This is a one-shot static flag. If it is true at Awake, the camera opens on page 0 and the
    /// flag resets, so later loads open on page 1.
    /// </summary>
    public static Boolean StartInTrophy = false;
    #endregion

    private Boolean _isScrolling;
    private readonly Int32 _hiddenHash = Animator.StringToHash("Hidden");
    private readonly Int32 _hqModeHash = Animator.StringToHash("HqMode");

    #region Dependencies
    [Inject]
    private AppDictSignal.Trigger _appDictTrigger;
    [Inject]
    private AppPageSignal.Trigger _appPageTrigger;
    #endregion

    private void Awake()
    {
        // The carousel is hidden at load and is shown only once the camera settles on page 2.
        _carouselAnimator.SetBool(_hiddenHash, true);
        _carouselAnimator.SetBool(_hqModeHash, true);
        if (StartInTrophy)
        {
            UnlockRaycaster(0);
            _cameraTransform.position = new Vector3(-19.2f, 0.0f, -15.0f);
            StartInTrophy = false;
        }
        else
        {
            UnlockRaycaster(1);
            _cameraTransform.position = new Vector3(0.0f, 0.0f, -15.0f);
        }
    }

    private void Start()
    {
        SetPageAnalytic();
    }

    private void SetPageAnalytic()
    {
        Dictionary<String, System.Object> data = new Dictionary<String, System.Object>{ {"user_rank", Player.Instance.Party.Level.ToString()} };
        _appDictTrigger.Fire("ctn:surely_you_quest:home", AnalyticsSection.prequest, AnalyticsSubSection.none, data);
    }

    private void SetSwordPageAnalytic()
    {
        _appPageTrigger.Fire("ctn:surely_you_quest:sword collection", AnalyticsSection.swords, AnalyticsSubSection.none);
    }

    public void OnLeftClick()
    {
        if (_isScrolling)
        {
            return;
        }

        // The target is one page to the left of the current x; for example, 0 becomes −19.2.
        StartCoroutine(MoveScroller(_cameraTransform.position.x - 19.2f));
    }

    public void OnRightClick()
    {
        if (_isScrolling)
        {
            return;
        }

        StartCoroutine(MoveScroller(_cameraTransform.position.x + 19.2f));
    }

    private void DisableButtons()
    {
        for (Int32 i = 0; i < _buttons.Length; ++i)
        {
            _buttons[i].SetActive(false);
        }
    }

    private void EnableButtons()
    {
        for (Int32 i = 0; i < _buttons.Length; ++i)
        {
            _buttons[i].SetActive(true);
        }
    }

    private void OnScrollingdone()
    {
        _isScrolling = false;
        EnableButtons();

        // Positions are compared with Approximately because they come from ±19.2 float arithmetic.
        // At 19.2, the carousel appears and page 2 unlocks; at 0, page 1 unlocks; any other
        // position unlocks page 0.
        if (Mathf.Approximately(_cameraTransform.position.x, 19.2f))
        {
            _carouselAnimator.SetBool(_hiddenHash, false);
            UnlockRaycaster(2);
            SetSwordPageAnalytic();
            return;
        }

        if (Mathf.Approximately(_cameraTransform.position.x, 0.0f))
        {
            UnlockRaycaster(1);
        }
        else
        {
            UnlockRaycaster(0);
        }
    }

    private void UnlockRaycaster(Int32 index)
    {
        for (Int32 i = 0; i < _raycasters.Length; ++i)
        {
            // Only the raycaster at the given index stays enabled. Every canvas group is also
            // shown or hidden to match that index.
            _raycasters[i].enabled = (i == index);
        }

        for (Int32 i = 0; i < _canvasGroups.Length; ++i)
        {
            Boolean unlock = (i == index);
            _canvasGroups[i].alpha = unlock ? 1 : 0;
            _canvasGroups[i].interactable = unlock;
            _canvasGroups[i].blocksRaycasts = unlock;
        }
    }

    /// <summary>
    /// Unlike UnlockRaycaster, this turns one group on without hiding the others. That keeps both
    /// the departing and arriving pages visible during a scroll until OnScrollingdone hides the
    /// rest.
    /// </summary>
    private void UnlockCanvasGroup(Int32 index)
    {
        _canvasGroups[index].alpha = 1.0f;
        _canvasGroups[index].interactable = true;
        _canvasGroups[index].blocksRaycasts = true;
    }

    private IEnumerator MoveScroller(Single targetPosition)
    {
        _isScrolling = true;
        DisableButtons();
        // The carousel is hidden for the whole move, including when the camera leaves page 2.
        _carouselAnimator.SetBool(_hiddenHash, true);
        if (Mathf.Approximately(targetPosition, 19.2f))
        {
            UnlockCanvasGroup(2);
        }
        else if (Mathf.Approximately(targetPosition, 0.0f))
        {
            UnlockCanvasGroup(1);
        }
        else
        {
            UnlockCanvasGroup(0);
        }

        // A short pause happens after the target page is revealed and before the camera starts
        // moving.
        yield return Yielders.Wait(0.1f);
        Single duration = 0.5f;
        Single timer = 0.0f;
        Vector3 startPosition = _cameraTransform.position;
        Vector3 endPosition = startPosition;
        endPosition.x = targetPosition;
        while(timer < duration)
        {
            timer += Time.deltaTime;
            // SmoothStep clamps t to the range 0–1 and eases the start and end of the 0.5 s move.
            _cameraTransform.position = Vector3.Lerp(startPosition, endPosition, Mathf.SmoothStep(0.0f, 1.0f, timer / duration));
            yield return null;
        }

        // Snapping to the exact end position gives OnScrollingdone the precise x it compares
        // against.
        _cameraTransform.position = endPosition;
        OnScrollingdone();
    }
}
