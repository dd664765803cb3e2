using GalnoRex;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class SettingsPanel : MonoBehaviour
{
    [SerializeField] private Button _logoutButton;
    [SerializeField] private Button _faqButton;

    [Inject] private LoginController _loginController;

    private void Start()
    {
        // Both listeners are registered only when injection supplied a LoginController, so the
        // handlers can use it without a null check.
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
        // Done() ends the promise chain, so exceptions from the logout are not silently dropped.
        _loginController.Logout(true).Done();
    }

    private void HandleFaq()
    {
    }
}
