/*
 * Rechecks internet reachability when its Button is pressed. It disables the button and shows a
 * spinner. On success it hides the overlay and tells the app controller it has reconnected; on
 * failure it restores the button and hides the spinner again.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Common.Download;
using DG.Tweening;
using TelmeRix;

public class RetryConnection : MonoBehaviour
{

    [SerializeField]
    private GameObject _overlay;

    [SerializeField]
    private GameObject _spinner;

    [Inject]
    private readonly IInternetReachabilityChecker _internetReachability;

    private Button _button;

    void Start()
    {
        _button = GetComponent<Button>();
        _button.onClick.AddListener(HandleRetryConnection);
    }

    private void HandleRetryConnection()
    {
        _button.interactable = false;
        _spinner.SetActive(true);
        _internetReachability.CheckReachability().Done(delegate(bool succes)
        {
            if (succes)
            {
                _overlay.SetActive(false);
                // Reconnected runs 0.05 seconds after the overlay is hidden. In this branch the
                // button stays disabled and the spinner stays on.
                DOVirtual.DelayedCall(0.05f, () => AppController.Instance.Reconnected());
            }
            else
            {
                _button.interactable = true;
                _spinner.SetActive(false);
            }
        });
    }
}
