/*
 * Drives video ads through a FreeWheelController on the same GameObject. After the app-initialized
 * signal, it initializes that controller and requests a loading ad, which is shown when its slot
 * loads. ShowVideoAd saves the sound preferences, checks connectivity, mutes everything and
 * requests a preroll. FreeWheel callbacks then settle the shared _videoAdPromise: false on
 * failure, true shortly after the show ends. Settling it restores the saved mute states, and each
 * callback-driven settle requests the next preroll.
 */
using System.Collections;
using Common.Signals;
using RSG;
using UnityEngine;
using Zenject;
using Common.Download;

public class AdController : MonoBehaviour
{
    private FreeWheelController _freeWheelController;

    /// <summary>
    /// Only one ad promise is tracked; each ShowVideoAd call replaces it, and callbacks act on it
    /// only while it is pending.
    /// </summary>
    private Promise<bool> _videoAdPromise = null;


    private AppDidInitializeSignal _appDidInitializeSignal;

    private bool _defaultMusicMute;
    private bool _defaultVoiceMute;
    private bool _defaultSfxMute;

    /// <summary>
    /// True from Init until the loading ad's first SLOT_LOADED, REQUEST_FAILED or ERROR callback.
    /// </summary>
    private bool _loadingAd = false;

    private IInternetReachabilityChecker _reachabilityChecker;

    [Inject]
    private void Construct(AppDidInitializeSignal appDidInitializeSignal, IInternetReachabilityChecker reachabilityChecker)
    {
        _reachabilityChecker = reachabilityChecker;
        _appDidInitializeSignal = appDidInitializeSignal;

        appDidInitializeSignal.Event += Init;
    }

    private void Init()
    {
        Debug.Log("<color=orange>Init freewheel</color>");

        _freeWheelController = GetComponent<FreeWheelController>();

        _freeWheelController.Init();

        _freeWheelController.OnFreeWheelCallback.AddListener(OnFreeWheelCallback);

        // Unsubscribing keeps Init from running again if the signal fires a second time.
        _appDidInitializeSignal.Event -= Init;

        _freeWheelController.RequestLoadingAd();

        _loadingAd = true;
    }

    private void RequestAd()
    {
        _freeWheelController.RequestPrerollAd();
    }

    /// <summary>
    /// When FreeWheel is not ready this also requests a preroll, so each not-ready poll issues
    /// another request.
    /// </summary>
    public bool IsReadyForAd()
    {
        var isReady = FreeWheel.IsReadyToPlayAds();

        if (!isReady)
        {
            RequestAd();
        }

        return isReady;
    }

    public IPromise<bool> ShowVideoAd(bool loadingAd = false)
    {
        _videoAdPromise = new Promise<bool>();

        // These read the saved preferences, not the live mute flags of the sources, so the restore
        // below returns to what the player chose.
        _defaultMusicMute = SoundManager.IsMusicMuted();
        _defaultVoiceMute = SoundManager.IsVoiceMuted();
        _defaultSfxMute = SoundManager.IsSfxMuted();

        CheckForInternet().Done(succes =>
        {
            if(succes)
            {
                SoundManager.Mute(true);
                RequestAd();
            }
            else
            {
                // When offline, the promise fails without muting, and the handler below still
                // reapplies the saved states.
                _videoAdPromise.Resolve(false);
            }
        });

        _videoAdPromise.Done(b =>
        {
            SoundManager.MuteMusic(_defaultMusicMute);
            SoundManager.MuteSfx(_defaultSfxMute);
            SoundManager.MuteVoice(_defaultVoiceMute);
        });

        return _videoAdPromise;
    }

    /// <summary>
    /// When unreachable, this resolves false only after the player dismisses the localized dialog,
    /// so ShowVideoAd stays pending until then.
    /// </summary>
    public IPromise<bool> CheckForInternet()
    {
        var p = new Promise<bool>();

        _reachabilityChecker.CheckReachability().Done(succes =>
        {
            if (succes)
            {
                p.Resolve(true);
            }
            else
            {
                ModalWindow.ShowOk(Localizer.Localize("[failed_internet]"), () =>
                {
                    p.Resolve(false);
                });
            }
        });

        return p;
    }

    private void OnFreeWheelCallback(string msg)
    {

        // The loading ad from Init is shown on SLOT_LOADED, and any terminal outcome clears the
        // flag; handling then continues into the video ad switch below.
        if (_loadingAd == true)
        {
            switch (msg)
            {
                case "SLOT_LOADED":
                    if (msg == "SLOT_LOADED")
                    {
                        FreeWheel.ShowAds();
                    }

                    _loadingAd = false;
                    break;
                case "REQUEST_FAILED":
                case "ERROR":
                    _loadingAd = false;
                    break;
                default:
                    break;
            }

        }


        if (_videoAdPromise == null)
        {
            return;
        }

        // Skips callbacks once the promise is settled, so a late event cannot resolve it twice.
        if (_videoAdPromise.CurState != PromiseState.Pending)
        {
            return;
        }

        switch (msg)
        {
            case "SHOW_STARTED":
                break;
            case "SHOW_ENDED":
                ShowEnded();
                break;
            case "REQUEST_STARTED":
                break;
            case "REQUEST_ENDED":
                break;
            case "REQUEST_FAILED":
                Resolve(false);
                break;
            case "SLOT_LOADED":
                FreeWheel.ShowAds();
                break;
            case "ERROR":
                Resolve(false);
                break;
            // Any unlisted message fails the ad and is logged.
            default:
                Resolve(false);
                Debug.LogError("Unknown FreeWheel callback: " + msg);
                break;
        }
    }

    private void ShowEnded()
    {
        StartCoroutine(ResolveRoutine()); //Wait one frame before resolving the video ad, so it will give a chance for the reward to be rewarded
    }

    IEnumerator ResolveRoutine()
    {
        // The promise resolves two frames after SHOW_ENDED, with a garbage collection in between,
        // unless a callback settled it or a newer ad replaced it meanwhile.
        var promise = _videoAdPromise;
        yield return null;

        System.GC.Collect();
        
        yield return null;

        if (promise == _videoAdPromise && promise.CurState == PromiseState.Pending)
        {
            Resolve(true);
        }
    }
    
    /// <summary>
    /// Resolving runs the mute restore attached in ShowVideoAd, and a new preroll is then requested
    /// so a later ad may be ready.
    /// </summary>
    private void Resolve(bool succes)
    {
        _videoAdPromise.Resolve(succes);
        RequestAd();
    }
}
