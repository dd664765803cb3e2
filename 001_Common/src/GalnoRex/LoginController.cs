using System;
using System.Text.RegularExpressions;
using Common.User;
using Melvevia;
using Melvevia.Signals;
using GalnoRex.Content;
using GalnoRex.Signals;
using CalvaVan.Utils;
using RSG;
using UnityEngine;
using Zenject;
using AuthorizationErrorSignal = GalnoRex.Signals.AuthorizationErrorSignal;

namespace GalnoRex
{
    public sealed partial class LoginController : IDisposable
    {
        private const string MelveviaApplicationId = "your-application-id";

        private readonly string _loginScene;
        private readonly SceneLoader _sceneLoader;
        private readonly BackendService _backendService;
        private readonly MelveviaService _melveviaService;
        private readonly ICountryDetector _countryDetector;
        private readonly PlayerController _playerController;
        private readonly NotAuthorizedSignal _melveviaNotAuthorizedSignal;
        private readonly AuthorizationErrorSignal _galnoRexNotAuthorizedSignal;
        private readonly LoggedInSignal.Trigger _loggedInTrigger;
        private readonly LoggedOutSignal.Trigger _loggedOutTrigger;

        [Inject]
        private ContentManager _contentManager;

        private Promise _loggedInPromise;
        private Promise<MelveviaToken> _melveviaLoggedInPromise;

        [Inject]
        public LoginController(
            Settings settings,
            SceneLoader sceneLoader,
            BackendService backendService,
            MelveviaService melveviaService,
            ICountryDetector countryDetector,
            PlayerController playerController,
            NotAuthorizedSignal melveviaNotAuthorizedSignal,
            AuthorizationErrorSignal galnoRexNotAuthorizedSignal,
            LoggedInSignal.Trigger loggedInTrigger,
            LoggedOutSignal.Trigger loggedOutTrigger)
        {
            _loginScene = settings.LoginScene;
            _sceneLoader = sceneLoader;
            _backendService = backendService;
            _melveviaService = melveviaService;
            _countryDetector = countryDetector;
            _playerController = playerController;

            _melveviaNotAuthorizedSignal = melveviaNotAuthorizedSignal;
            _galnoRexNotAuthorizedSignal = galnoRexNotAuthorizedSignal;
            _loggedInTrigger = loggedInTrigger;
            _loggedOutTrigger = loggedOutTrigger;

            _melveviaNotAuthorizedSignal.Event += HandleMelveviaAuthError;
            _galnoRexNotAuthorizedSignal.Event += HandleGalnoRexAuthError;
        }

        public void Dispose()
        {
            _melveviaNotAuthorizedSignal.Event -= HandleMelveviaAuthError;
            _galnoRexNotAuthorizedSignal.Event -= HandleGalnoRexAuthError;
        }

        public IPromise Login()
        {
            if (_loggedInPromise == null)
            {
                _loggedInPromise = CreateLoggedInPromise();
                StartLoginChain();
            }

            return _loggedInPromise;
        }

        public IPromise Logout(bool clearCachedTokens = true)
        {
            if (_melveviaLoggedInPromise != null && _melveviaLoggedInPromise.CurState == PromiseState.Pending)
            {
                _melveviaLoggedInPromise.Reject(new GalnoRexException("Cancelled Melvevia login from logout!"));
            }

            _loggedInPromise = null;
            _melveviaLoggedInPromise = null;

            if (clearCachedTokens)
            {
                _backendService.ForgetTokens();
                _melveviaService.ForgetTokens();
            }

            _loggedOutTrigger.Fire();

            return Login();
        }

        public bool IsValidEmail(string email)
        {
            return !string.IsNullOrEmpty(email)
            && Regex.IsMatch(email, "^([\\w\\.\\+\\-]+)@([\\w\\-]+)((\\.(\\w){2,})+)$");
        }

        public bool IsValidUserName(string username)
        {
            return !string.IsNullOrEmpty(username)
                   && Regex.IsMatch(username, "^([\\w_]+)$")
                   && username.Length >= 4;
        }

        public bool IsValidPin(string pin)
        {
            return !string.IsNullOrEmpty(pin) && Regex.IsMatch(pin, "^(\\d){4}$");
        }

        public bool IsValidToken(string text)
        {
            return Regex.IsMatch(text, "^(\\w{7})$");
        }

        [Obsolete]
        public void SkipRegistration()
        {
            string uuid = _backendService.GetAnonymousUuid();
            _backendService.AuthenticateAnonymous(uuid)
                .Done(token => ResolveMelveviaLoggedIn(uuid, MelveviaVerifyMode.Anonymous));
        }

        public IPromise ClaimUserName(RegistrationRequest registrationRequest)
        {
            bool isTokenValid = !string.IsNullOrEmpty(_melveviaService.Username)
                                && _melveviaService.HasToken
                                && _melveviaService.Username == registrationRequest.Username
                                && MelveviaUtils.IsCreateProfileToken(_melveviaService.Token, MelveviaApplicationId)
                                && MelveviaUtils.IsUpdatePasswordToken(_melveviaService.Token, MelveviaApplicationId);

            if (isTokenValid)
            {
                return Promise.Resolved();
            }

            return _melveviaService.Register(registrationRequest.Username, GetTempRandomPassword())
                .Catch(HandleLoginException)
                .Then(t => Promise.Resolved());
        }

        public void FinishRegisterRequest(RegistrationRequest registrationRequest)
        {
            _melveviaService.UpdatePassword(registrationRequest.Username, registrationRequest.Password)
                .Then(() => _countryDetector.DetectCountry())
                .Then(countryCode => _melveviaService.CreateProfile(registrationRequest.Email, countryCode))
                .Then(melveviaToken => _backendService.AuthenticateFromMelvevia(melveviaToken))
                .Done(r => ResolveMelveviaLoggedIn(_melveviaService.Token, MelveviaVerifyMode.Registered), HandleLoginException);
        }

        public void ExecuteRegisterRequest(RegistrationRequest registrationRequest)
        {
            ClaimUserName(registrationRequest).Done(() => FinishRegisterRequest(registrationRequest));
        }

        public void ExecuteLoginRequest(LoginRequest loginRequest)
        {
            _melveviaService.Login(loginRequest.Username, loginRequest.Pin)
                .Done(token => ResolveMelveviaLoggedIn(token), HandleLoginException);
        }

        private Promise CreateLoggedInPromise()
        {
            var promise = new Promise();
            promise.Done(() =>
            {
                _loggedInTrigger.Fire();
            }, HandleLoginException);

            return promise;
        }

        /// <summary>
        /// The identity token (kept, or from the login scene), then the backend token, then the content and
        /// the player's state; then the login is done.
        /// </summary>
        private IPromise StartLoginChain()
        {
            var loggedInPromise = _loggedInPromise;
            return GetMelveviaToken()
                .Then(melveviaToken => GetGalnoRexToken(melveviaToken))
                .Then(() => _contentManager.SyncEarlyContent())
                .Then(() => _contentManager.SyncAllContent())
                .Then(() => _playerController.LoadPlayer())
                .Then(() =>
                {
                    if (loggedInPromise.CurState == PromiseState.Pending)
                    {
                        loggedInPromise.Resolve();
                    }
                });
        }

        private bool IsLoginInProgress()
        {
            return _melveviaLoggedInPromise != null
            && _loggedInPromise != null
            && (_melveviaLoggedInPromise.CurState == PromiseState.Pending || _loggedInPromise.CurState == PromiseState.Pending);
        }

        private IPromise<MelveviaToken> GetMelveviaToken()
        {
            _melveviaLoggedInPromise = new Promise<MelveviaToken>();
            if (_melveviaService.IsLoggedIn)
            {
                _melveviaLoggedInPromise.Resolve(new MelveviaToken(_melveviaService.Token, MelveviaVerifyMode.Registered));
            }
            else
            {
                _sceneLoader.LoadScene(_loginScene).Done();
            }

            return _melveviaLoggedInPromise;
        }

        private void ResolveMelveviaLoggedIn(string token, MelveviaVerifyMode verifyMode = MelveviaVerifyMode.Registered)
        {
            _melveviaLoggedInPromise.Resolve(new MelveviaToken(token, verifyMode));
        }

        private IPromise GetGalnoRexToken(MelveviaToken melveviaToken)
        {
            return _backendService.AuthenticateFromMelvevia(melveviaToken.Token).Then(token => Promise.Resolved());
        }

        private void HandleLoginException(Exception exception)
        {
#if MAGI_DEBUG
            GalnoRexException ex = new GalnoRexException("Melvevia Error: " + exception, exception);
            Debug.LogException(ex);
#endif
        }

        private void HandleAuthError() // Melvevia or GalnoRex token is out of date
        {
            if (IsLoginInProgress())
            {
                Debug.LogWarningFormat("Login auth error while login not complete");
                // A token is out of date, so token refresh has been forced.
                // Login is still in progress, so just attempt login again
                _backendService.ForgetTokens();
                StartLoginChain().Done();
            }
            else
            {
                // Login is already finished, and something happened that requires new tokens
                Logout().Done();
            }
        }

        private void HandleGalnoRexAuthError(ErrorResponseVO error)
        {
            HandleAuthError();
        }

        private void HandleMelveviaAuthError(string message)
        {
            HandleAuthError();
        }

        private string GetTempRandomPassword()
        {
            // Can't be null or empty. Just a Guid.
            return Guid.NewGuid().ToString("N");
        }

        private struct MelveviaToken
        {
            public string Token;
            public MelveviaVerifyMode VerifyMode;

            public MelveviaToken(string token, MelveviaVerifyMode verifyMode)
            {
                Token = token;
                VerifyMode = verifyMode;
            }
        }

        [Serializable]
        public class Settings
        {
            [SerializeField, SceneSelect] private string _loginScene;

            public string LoginScene
            {
                get { return _loginScene; }
            }
        }

        private enum MelveviaVerifyMode
        {
            Registered = 0,
            Anonymous = 1
        }
    }
}
