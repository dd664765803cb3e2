/*
 * Boots the app and then watches its running state. Start runs one promise chain: pre-cache,
 * splash videos, terms acceptance, connection check, backend setup, version check, the initialized
 * signal, then login. The logged-in signal then loads the Main and Managers scenes. Every frame,
 * Update samples the frame rate to lower anti-aliasing once if the app runs slowly, and advances
 * the injected promise timer. Pause, resume and quit drive a local reminder notification and,
 * after a long absence, a reload of Main.
 */
using System;
using System.Collections;
using RSG;
using GalnoRex;
using GalnoRex.Response;
using Common;
using Common.Download;
using CalvaVan.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using RSG.Promises;
using Miteza.Analytics;
using Zenject;
using Common.User;

namespace TelmeRix
{
    public class AppController : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake and cleared in OnDestroy, so it is null before the first Awake and
        /// after destruction.
        /// </summary>
        public static AppController Instance;

        [SerializeField]
        private AppSettings _appSettings;

        [SerializeField, StreamingAssetsPath(".mp4"), FormerlySerializedAs("_splashPath")]
        private string _cnSplashVideoPath;

        [SerializeField, StreamingAssetsPath(".mp4")]
        private string _mmSplashVideoPath;

        /// <summary>
        /// True while the app treats a reminder as scheduled. UpdateStatus is its only writer, and
        /// pause and quit compare against it so that only changes of state do work.
        /// </summary>
        public static bool HasScheduledNotification { get; private set; }

        [Inject]
        private BackendSettings _backendSettings;
        [Inject]
        private CalvaVan.Utils.SceneLoader _sceneLoader;
        [Inject]
        private IPromiseTimer _promiseTimer;

        [Inject]
        private Common.Signals.AppDidInitializeSignal.Trigger _appDidInitializeTrigger;
        [Inject]
        private Common.Signals.AppDidStartSignal.Trigger _appDidStartTrigger;
        [Inject]
        private Common.Signals.AppErrorSignal.Trigger _appErrorTrigger;
        [Inject]
        private SplashDoneSignal.Trigger _splashDoneTrigger;

        [Inject]
        private LoginController _loginController;

        [Inject]
        private TermsAndPrivacyController _termsAndPrivacyController;

        [Inject]
        private PlayerController _playerController;
        [Inject]
        private BackendService _backendService;

        [Inject]
        private DiskCache _diskCache;

        [Inject]
        private AdController _adController;
        [Inject]
        private GalnoRex.Signals.LoggedInSignal _loggedInSignal;

        private UnityAction _quitCallback;

        private NotificationScheduler _notifications;

        //PerformanceSettings
        private bool _doCheck = true;
        
        /// <summary>
        /// Sample count since the last quality check. CheckQuality resets it together with the
        /// average.
        /// </summary>
        private int _qty;
        private float _currentAvgFps;
        /// <summary>
        /// Set when a reminder is scheduled and when Main is reloaded on resume. Until then it
        /// holds DateTime's default value.
        /// </summary>
        private DateTime _lastTime;
        /// <summary>
        /// Seconds gathered toward the next one-second quality check.
        /// </summary>
        private float _timer;

        private IPromise _splashPromise;

        public bool HasAcceptedTermsAndConditions { get; set; }

        private void Awake()
        {
            Instance = this;
            UnityEngine.CrashLog.CrashReporting.Init("YOUR_CRASH_REPORTING_PROJECT_ID", Application.version, string.Empty);
        }

        [SerializeField]
        private CustomLanguageFont _customLanguageFont;

        
        public CustomLanguageFont CustomLanguageFont
        {
            get { return _customLanguageFont; }
        }

        public string Version { get { return _appSettings.Version; } }

        private void Start()
        {
            InitializeApp();
        }

        public void InitializeApp()
        {
            Application.backgroundLoadingPriority = ThreadPriority.Low;
            // Subscribed before the chain starts, so the handler exists before Login at its end
            // can raise the signal.
            _loggedInSignal.Event += HandleLoggedIn;
            // Each step waits for the previous promise. A rejected step, such as CheckVersion
            // finding an old build, skips every later one, so login never starts. A step that
            // stays pending, like a missing connection, holds the chain at that point.
            _diskCache.PreCacheItems()
                .Then(() =>  WaitOnSplashVideo())
                .Then(() =>  _termsAndPrivacyController.WaitForTermsAndConditionsAccept())
                .Then(() => CheckForConnection())
                .Then(() => _backendService.Initialize())
                .Then(() => CheckVersion())
                .Then(() => _appDidInitializeTrigger.Fire())
                .Then(() => _loginController.Login())
                .Done();
        }

        void HandleLoggedIn()
        {
            // Garbage collection and asset unloading wait until both scenes are loaded and the
            // app-started signal has fired.
            ReturnHome().Done(()=>
            {
                GC.Collect();
                Resources.UnloadUnusedAssets();

                // At this point the player may not be loaded yet. In that case ResetNotification
                // cancels every pending reminder.
                ResetNotification();
            });
        }

        [Inject]
        private readonly IInternetReachabilityChecker _internetReachability;

        private IPromise CheckForConnection()
        {
            // A new promise on each call. Reconnected resolves whichever promise is current, so it
            // needs CheckForConnection to have run first.
            _hasConnection = new RSG.Promise();
            _internetReachability.CheckReachability().Done((connected) =>
            {
                if (connected)
                {
                    _hasConnection.Resolve();
                }
                else
                {
                    // Without a connection the promise stays pending, and the boot chain waits
                    // until Reconnected resolves it.
                    _sceneLoader.LoadScene("RequireInternet", LoadSceneMode.Single);
                }
            });
            _hasConnection.Done();

            return _hasConnection;
        }

        public void Reconnected()
        {
           _hasConnection.Resolve();
        }
        
        private RSG.Promise _hasConnection;

        /// <summary> Plays the splashscreen, then continues the Login process after it finishes. </summary>
        private IPromise WaitOnSplashVideo()
        {
            // Resolved only after both videos have had their turn and the splash-done signal has
            // fired, so the terms prompt never starts earlier.
            var p = new Promise();
            StartCoroutine(PlaySplashVideos(() =>
            {
                _splashDoneTrigger.Fire();
                p.Resolve();
            }));
            p.Done();
            return p;
        }

        private IEnumerator PlaySplashVideos(Action onComplete)
        {
            // An empty path skips its video. The coroutine still yields one frame after each slot.
            if (!string.IsNullOrEmpty(_cnSplashVideoPath))
            {
                Handheld.PlayFullScreenMovie(_cnSplashVideoPath, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
            }
            yield return null;
            if (!string.IsNullOrEmpty(_mmSplashVideoPath))
            {
                Handheld.PlayFullScreenMovie(_mmSplashVideoPath, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
            }
            yield return null;
            onComplete();
        }

        private IPromise ReturnHome ()
        {
            // Both scenes load in one call, and the app-started signal fires only once that
            // promise resolves.
            return _sceneLoader.LoadScenesAsync(new[] { "Main" , "Managers" }).Then(() => _appDidStartTrigger.Fire());
        }

        public void Tick()
        {
            // Timed promises only progress while this component's Update runs, since nothing else
            // here advances the timer.
            _promiseTimer.Update(Time.deltaTime);
        }

        private void OnDestroy()
        {
            Instance = null;
            _loggedInSignal.Event -= HandleLoggedIn;
        }

        private void Update ()
        {
            QualityCheck();
            Tick();
        }

        private void QualityCheck()
        {
            if (_doCheck)
            {
                // One over frame time gives that frame's rate: a delta of 0.05 seconds counts as
                // 20 fps.
                UpdateCumulativeMovingAverageFps(1 / Time.deltaTime);
                _timer += Time.deltaTime;

                if (_timer > 1) // More than a second has passed. measure quality
                {
                    // Subtracting one instead of zeroing keeps the overshoot: a timer of 1.02
                    // continues from 0.02.
                    _timer--;
                    CheckQuality();
                }
            }
        }
        
        void LogUnhandledPromiseException(object sender, ExceptionEventArgs e)
        {
        }

        // Check if App needs to be updated to a new version before continuing
        IPromise CheckVersion()
        {
            return _backendService.GetBackendConfig().Then((cfg) =>
            {
                // Example: a local version of 5 against a required 6 loads the update scene and
                // rejects, which stops the boot chain before login.
                if (_backendSettings.AppVersion >= cfg.AppVersion)
                {
                    return Promise.Resolved();
                }
                else
                {
                    _sceneLoader.LoadScene(_backendSettings.UpdateRequiredScene, LoadSceneMode.Single);
                    return Promise.Rejected(new ApplicationException(String.Format("Application needs to be updated! Current version: {0} Required Version: {1}", _backendSettings.AppVersion, cfg.AppVersion)));
                }
            });
        }

        private void CheckQuality()
        {
            // Below 16 fps averaged over the last second, anti-aliasing is set to the integer of
            // QualityLevel.Fastest and checks stop for good. Otherwise the samples restart for the
            // next second.
            if (_currentAvgFps < 16)
            {
                QualitySettings.antiAliasing = (int)QualityLevel.Fastest;
                _doCheck = false;
            }

            _qty = 0;
            _currentAvgFps = 0;
        }

        private void UpdateCumulativeMovingAverageFps(float newFps) {
            _qty++;
            // Cumulative moving average. With samples of 60 then 30: after one sample the average
            // is 60, after two it is 60 + (30 − 60) / 2 = 45.
            _currentAvgFps += (newFps-_currentAvgFps)/_qty;
        }

        private void OnApplicationPause(bool value)
        {
            // Pausing while already flagged, or resuming while not flagged, does nothing.
            if (HasScheduledNotification == value)
            {
                return;
            }
            UpdateStatus (value);
        }

         private void OnApplicationQuit()
         {
            // Quit schedules a reminder only if a pause has not already done so.
            if (HasScheduledNotification)
            {
                return;
            }
            UpdateStatus (true);
         }

        private void UpdateStatus (bool value)
        {
            if (Player.Instance == null)
            {
                // The flag is left unchanged, so a later pause or resume is handled again once a
                // player exists.
                return;
            }
            HasScheduledNotification = value;

            // True means the app is going to the background.
            if (HasScheduledNotification)
            {
                 SetNotification();
            }
            else
            {
                ResetNotification();
                // Example: paused at 10:00 and resumed at 12:30 is 2.5 hours, so a player at step
                // 3 or later gets a recap reset and a fresh Main load.
                if (DateTime.Now.Subtract(_lastTime).TotalHours > 2)
                {
                        if (Player.Instance.TutorialIndex >= 3)
                        {
                            _lastTime = DateTime.Now;
                            RecapController.HasShownRecap = false;
                            SceneLoader.Instance.LoadScene("Main",true,true);
                        }
                }
            }
        }

        private void SetNotification ()
        {
            if (Player.Instance == null)
            {
                return;
            }
            // Reminders exist only from tutorial step 3 onward, matching ResetNotification and the
            // resume reload.
            if (Player.Instance.TutorialIndex < 3)
            {
                return;
            }
            // Created lazily here, in ResetNotification and in RegisterNotifications, so whichever
            // runs first builds the shared scheduler.
            if (_notifications == null)
            {
                _notifications = new NotificationScheduler ();
            }
            ScheduleNotification (ChooseNotificationTime(), Localizer.Localize("[notification_description]"), Localizer.Localize("[notification_title]"));
            _lastTime = DateTime.Now;
        }

        private DateTime ChooseNotificationTime ()
        {
            DateTime now = DateTime.Now;
            // Today at 17:00 local time. After that hour, the next day's 17:00 is used instead.
            DateTime min = now.Date.AddHours(17);

            DateTime result = now <= min ? min : min.AddDays(1);

            TimeSpan diff = result.Subtract (now);

            // The gap is always under 24 hours, so its Hours part counts whole hours. Example: at
            // 16:30 the target is 17:00, the gap is 30 minutes with Hours at 0, so the reminder
            // moves to 17:30. At 18:00 the gap to the next day's 17:00 is 23 hours, so that time
            // is kept.
            if (diff.Hours < 1)
            {
                return now.AddHours (1);
            }
            else
            {
                return result;
            }
        }

        private void ResetNotification ()
        {
            // Reminders are only managed once the tutorial reaches step 3. At login the player is
            // not loaded yet, and any reminder left by an earlier run is cancelled.
            if (Player.Instance != null)
            {
                if (Player.Instance.TutorialIndex < 3)
                {
                    return;
                }
            }
            if (_notifications == null)
            {
                _notifications = new NotificationScheduler ();
            }
            _notifications.CancelAllNotifications ();
        }

        private void ScheduleNotification (DateTime dateTime, string description, string title)
        {
            // Expects the scheduler to exist already. SetNotification, its only caller here,
            // creates it first.
            _notifications.ScheduleNotification(dateTime, description, title);
        }

        public void RegisterNotifications ()
        {
            if (_notifications == null)
            {
                _notifications = new NotificationScheduler ();
            }
            _notifications.RegisterNotifications();
        }
    }
}
