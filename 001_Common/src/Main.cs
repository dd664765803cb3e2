/*
 * Title screen. The UI stays locked until the Player singleton exists. Then, over successive
 * frames, it resets the player's scriptable objects, loads save data, loads the API swords, clears
 * the recap flag, and unlocks the UI. Play sends a player with tutorial index 0 to Intro and
 * everyone else to HQ. Logout locks the UI and blocks play.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GalnoRex;
using TelmeRix;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Melvevia;
using Zenject;

public class Main : MonoBehaviour
{
    #region Unity Properties
    [SerializeField]
    private CanvasGroup _canvasGroup;
    [SerializeField]
    private Button _logoutButton;
    [SerializeField]
    private Button _playGameButton;
    [SerializeField]
    private GameObject _spinner;
    #endregion

    #region Dependencies
    [Inject]
    private LoginController _loginController;
    [Inject]
    private MelveviaService _melveviaService;
    #endregion

    private Boolean _isLoggingOut;

    private void Awake()
    {
        _canvasGroup.interactable = false;
        _logoutButton.onClick.AddListener(HandleLogout);
        _playGameButton.onClick.AddListener(HandlePlayGame);
    }

    private IEnumerator Start()
    {
        // This checks every frame until Player.Instance is available.
        yield return new WaitUntil(() => Player.Instance != null);
        Player.Instance.ResetScriptableObjects();
        yield return null;
        SaveData.Load();
        yield return null;
        SwordCollection.Instance.LoadApiSwords();
        // Clearing this flag lets the HQ recap be evaluated again on the next HQ visit.
        RecapController.HasShownRecap = false;
        Destroy(_spinner);
        _canvasGroup.interactable = true;
    }
    
    public void HandleLogout()
    {
        _isLoggingOut = true;
        _canvasGroup.interactable = false;
        // The logout result is not awaited, and _isLoggingOut stays true for the rest of this
        // screen's life.
        _loginController.Logout(true).Done();
    }
    
    private void HandlePlayGame()
    {
        if (_isLoggingOut)
        {
            return;
        }

        _canvasGroup.interactable = false;
        if (Player.Instance.TutorialIndex < 1)
        {
            SceneLoader.Instance.LoadScene("Intro", false, false);
        }
        else
        {
            SceneLoader.Instance.LoadScene("HQ", false, false);
        }
    }
}
