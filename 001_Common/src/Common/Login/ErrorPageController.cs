/*
 * Shows an error page for failures reported through three injected signals. While enabled it
 * listens to each signal, and every handler reduces its payload to one message and passes it to
 * ShowError. ShowError remembers the current page, writes the text and switches the PageGroup to
 * the error page. The try-again button runs a replaceable action, which by default returns the
 * group to its start page. Awake must run before OnEnable so that the group and the default action
 * exist.
 */
using CalvaVan.UI;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using GalnoRex;
using GalnoRex.Signals;
using Melvevia.Signals;
using RestSharp;

namespace Common.Login
{
    [RequireComponent(typeof(PageGroup))]
    public class ErrorPageController : MonoBehaviour
    {
        [SerializeField] private Page _errorPage;

        [SerializeField] private TMP_Text _errorMessageText;

        [SerializeField] private Button _errorTryAgainButton;

        [Inject] private NetworkErrorSignal _networkErrorSignal;

        [Inject] private BackendErrorSignal _backendErrorSignal;

        [Inject] private GenericErrorSignal _melveviaErrorSignal;

        private System.Action _tryAgainAction;
        private PageGroup _pageGroup;
        private Page _lastPage;

        private void Awake()
        {
            // GetComponentInParent checks this object first, and RequireComponent guarantees a
            // PageGroup here, so the lookup finds one.
            _pageGroup = GetComponentInParent<PageGroup>();

            _tryAgainAction = () => { _pageGroup.SetStartPage(); };
        }

        private void OnEnable()
        {
            // These subscriptions are paired with the removals in OnDisable, so a controller that
            // is disabled and enabled again handles each error once.
            _backendErrorSignal.Event += HandleBackendError;
            _networkErrorSignal.Event += HandleNetworkError;
            _melveviaErrorSignal.Event += HandleMelveviaError;

            _errorTryAgainButton.onClick.AddListener(HandleTryAgainButton);
        }

        private void OnDisable()
        {
            _backendErrorSignal.Event -= HandleBackendError;
            _networkErrorSignal.Event -= HandleNetworkError;
            _melveviaErrorSignal.Event -= HandleMelveviaError;

            _errorTryAgainButton.onClick.RemoveListener(HandleTryAgainButton);
        }

        public void ShowError(string message)
        {
            _lastPage = _pageGroup.CurrentPage;

            _errorMessageText.text = message;
            _pageGroup.SetCurrentPage(_errorPage);
        }

        public void SetTryAgainAction(System.Action action)
        {
            _tryAgainAction = action;
        }

        private void HandleBackendError(ErrorResponseVO error, string fullError, IRestResponse response)
        {
            ShowError(error.message);
        }

        private void HandleNetworkError(string message, string fullError, IRestResponse response)
        {
            ShowError(message);
        }

        private void HandleMelveviaError(Melvevia.Response.ErrorVO.Error error)
        {
            var tag = $"[{error.error}]";
            // An error code of 42 becomes the tag [42]. A localized text for that tag is preferred
            // over the server's message.
            var message = Localizer.HasTag(tag) ? Localizer.Localize(tag) : error.message;

            ShowError(message);
        }

        private void HandleTryAgainButton()
        {
            // The action is invoked without a check, so SetTryAgainAction needs a non-null
            // delegate.
            _tryAgainAction();
        }
    }
}
