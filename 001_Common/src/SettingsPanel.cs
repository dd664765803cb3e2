/*
 * Hooks the logout and FAQ buttons to handlers in Start. Both handlers call injected services, and
 * logout calls Logout(true) on the login controller.
 */
using Common;
using Common.Browser;
using GalnoRex;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class SettingsPanel : MonoBehaviour
{
    [SerializeField] private Button _logoutButton;
    [SerializeField] private Button _faqButton;

    [Inject] private LoginController _loginController;
    [Inject] private CountryHelper _countryHelper;
    [Inject] private BrowserController _browserController;

    private void Start()
    {
        // Both buttons are wired only when injection supplied a login controller. Otherwise
        // neither gets a listener, including the FAQ button.
        if (_loginController != null)
        {
            if (_logoutButton)
            {
                _logoutButton.onClick.AddListener(HandleLogout);
            }

            if (_faqButton)
            {
                _faqButton.onClick.AddListener(HandleFaq);
            }
        }
        else
        {
            Debug.LogWarning("Couldn't find the LoginController");
        }
    }

    private void HandleLogout()
    {
        _loginController.Logout(true).Done();
    }

    /// <summary>
    /// Opens the FAQ page of the detected country in the in-app browser, as the terms and privacy
    /// buttons open theirs.
    /// </summary>
    private void HandleFaq()
    {
        _countryHelper.GetCurrentCountrySettings()
            .Done(settings => _browserController.OpenWithCachedFallback(settings.FaqUrl));
    }
}
