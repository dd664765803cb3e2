/*
 * Game-over overlay for combat. It offers one second chance paid for by watching an ad, after
 * which only a continue button remains. Continue records a failed encounter and loads the last
 * kingdom. A completed ad hides the overlay, waits one second, revives the party and both combat
 * heroes, re-engages combat with a random active hero, and resets the encounter. The canvas group
 * stays locked while the ad plays and is unlocked again if the ad does not succeed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TelmeRix;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Zenject;

public class GameOverScreen : MonoBehaviour
{
    #region Unity Properties
    [SerializeField]
    private GameObject _screen;
    [SerializeField]
    private GameObject _continueButton;
    [SerializeField]
    private GameObject _watchAdButton;
    [SerializeField]
    private GameObject _closeButton;
    [Space(5)]
    [SerializeField]
    private CombatManager _combatManager;
    [SerializeField]
    private EncounterManager _encounterManager;
    [SerializeField]
    private MusicOnStart _initialMusic;
    [SerializeField]
    private AudioClip _musicClip;
    #endregion

    #region Dependencies
    [Inject]
    private AdController _adController;
    [Inject]
    private Common.Download.IInternetReachabilityChecker _internetReachabilityChecker;
    #endregion

    /// <summary>
    /// This flag is set to false only after a completed ad, so each loaded instance gives one
    /// second chance.
    /// </summary>
    private Boolean _hasSecondChance = true;

    private void Awake()
    {
        _screen.SetActive(false);
    }

    private void Start()
    {
        _hasSecondChance = true;
        _continueButton.GetComponent<Button>().onClick.AddListener(Continue);
        // The close button also counts as giving up, because it records a failure just like
        // continue.
        _closeButton.GetComponent<Button>().onClick.AddListener(Continue);
        _watchAdButton.GetComponent<Button>().onClick.AddListener(HandleVideoAd);
        // This initial visibility depends on ad readiness, but ShowGameOverScreen later sets the
        // buttons from _hasSecondChance alone.
        _watchAdButton.SetActive(_adController.IsReadyForAd());
    }

    public void ShowGameOverScreen()
    {
        SoundManager.PlaySfx(_musicClip, 1f);
        SoundManager.CrossFadeMusic(_initialMusic.musicClip);
        _screen.SetActive(true);
        GetComponent<CanvasGroup>().interactable = true;
        if (_hasSecondChance)
        {
            _watchAdButton.SetActive(true);
            _continueButton.SetActive(false);
        }
        else
        {
            _watchAdButton.SetActive(false);
            _continueButton.SetActive(true);
        }
    }

    private void Continue()
    {
        MapDataController.Instance.SetEncounterResult(EncounterResult.Fail);
        WorldLoader.Instance.LoadLastKingdom();
    }

    private void HandleVideoAd()
    {
        GetComponent<CanvasGroup>().interactable = false;
        _watchAdButton.GetComponent<Button>().interactable = false;

        _adController.ShowVideoAd(false).Done((Boolean succes) =>
        {
            if (succes)
            {
                OnVideoAdComplete();
            }
            else
            {
                GetComponent<CanvasGroup>().interactable = true;
            }
        });
    }

    private void OnVideoAdComplete()
    {
        _hasSecondChance = false;
        StartCoroutine(RemoveOverlay());
    }

    private IEnumerator RemoveOverlay()
    {
        _screen.SetActive(false);
        // The revival happens one second after the overlay is hidden.
        yield return Yielders.Wait(1);
        Player.Instance.Party.Revive();
        // Both hero slots 0 and 1 are revived, and the integer Range(0, 2) then makes either one
        // the active hero.
        _combatManager.Revive(0);
        _combatManager.Revive(1);
        _combatManager.IsEngaged = true;
        _combatManager.ActivateHero(UnityEngine.Random.Range(0, 2));
        _encounterManager.ResetGame();
    }
}
