/*
 * Turns game signals into Adobe Mobile analytics calls. AnalyticsController subscribes to eight
 * signals in its constructor. Each handler builds a fresh context dictionary from shared defaults
 * and section data in GetSectionDictionary, merges the signal's extra data, and passes the result
 * to TrackState or TrackAction. Those two add orientation and event flags and skip the Adobe call
 * in the editor. InteractionTracker and PageTracker are scene components that fire the interaction
 * and page signals through injected triggers, and AnalyticsSignalsInstaller binds each of its
 * signals with its trigger. The app-initialized signal is handled once, to register a Kochava
 * attribution logger.
 */
using TallaVex.Client.Utils;
using Common.Repositories;
using Common.User;
using Common.Signals;
using CalvaVan.Utils;
using System;
using System.Collections.Generic;
using Zenject;
using RestSharp;
using UnityEngine;
using Common.Content;

namespace Miteza.Analytics
{
    public sealed class AnalyticsController : IDisposable
    {
        const string ADOBE_SDK_VERSION = "4.10.0";

        readonly PlayerController _playerController;
        private readonly AppDidInitializeSignal _appDidInitializeSignal;
        private readonly InteractionSignal _interactionSignal;
        private readonly AppPageSignal _appPageSignal;
        private readonly AppDictSignal _appDictSignal;
        private readonly SwordDetailSignal _swordDetailSignal;
        private readonly SwordUpgradeSignal _swordUpgradeSignal;
        private readonly SwordCollectSignal _swordCollectSignal;
        private readonly SwordRepository _swordRepository;
        private readonly QuestDialogueSignal _dialogueSignal;

        /// <summary>
        /// Base keys for every outgoing dictionary. The shown code never modifies it and only
        /// copies it with new Dictionary(...), so every event starts from the same values.
        /// device_id and sdkversion are read once, when the controller is built.
        /// </summary>
        private Dictionary<string, object> _defaultDictionary = new Dictionary<string, object>
        {
            {"app_name", "app:surely_you_quest"},
            {"sdkversion", ADOBE_SDK_VERSION + ":" + Application.version},
            {"device_id",  SystemInfo.deviceUniqueIdentifier},
            {"business_unit", "ctn"},
            {"broadcast_franchise", "mighty telmerixs"},
            {"content_type", "adbp:none" }
        };

        /// <summary>
        /// Last state name sent by TrackState, and used only there as the page value.
        /// </summary>
        private string _currentPage;

        [Inject]
        public AnalyticsController(PlayerController playerController,
            AppDidInitializeSignal appDidInitializeSignal,
            InteractionSignal interactionSignal,
            AppPageSignal appPageSignal,
            AppDictSignal appDictSignal,
            SwordDetailSignal swordDetailSignal,
            SwordUpgradeSignal swordUpgradeSignal,
            SwordCollectSignal swordCollectSignal,
            SwordRepository swordRepository,
            QuestDialogueSignal dialogueSignal)
        {
            _playerController = playerController;
            _appDidInitializeSignal = appDidInitializeSignal;
            _interactionSignal = interactionSignal;
            _appPageSignal = appPageSignal;
            _appDictSignal = appDictSignal;
            _swordDetailSignal = swordDetailSignal;
            _swordUpgradeSignal = swordUpgradeSignal;
            _swordCollectSignal = swordCollectSignal;
            _swordRepository = swordRepository;
            _dialogueSignal = dialogueSignal;

            // Subscribing in the constructor makes the handlers live as soon as the container
            // creates this object, which the NonLazy binding in MitezaInstaller does at startup.
            SubscribeEvents();
        }

        void SubscribeEvents()
        {
            Debug.Log("AnalyticsController SubscribeEvents");
            _appDidInitializeSignal.Event += Init;
            _appPageSignal.Event += HandleAppPageSignal;
            _appDictSignal.Event += HandleDictionaryPageSignal;
            _interactionSignal.Event += HandleInteractionSignal;
            _swordDetailSignal.Event += HandleSwordDetailSignal;
            _swordUpgradeSignal.Event += HandleSwordUpgradedSignal;
            _swordCollectSignal.Event += HandleSwordCollectSignal;
            _dialogueSignal.Event += HandleDialogueSignal;
        }

        void HandleDialogueSignal()
        {
            // AnalyticsContentType.none.ToLabel() yields "adbp:none", the same value as the
            // default content_type.
            var page = new Dictionary<string, object>
            {
                {"page", "ctn:surely_you_quest:game"},
                {"content_type", AnalyticsContentType.none.ToLabel()}
            };

            var dict = GetSectionDictionary(AnalyticsSection.quest, AnalyticsSubSection.none);
            dict.Merge(page);
            // Sent as an action with event_interaction set, using the page name as the action
            // name.
            TrackAction("ctn:surely_you_quest:game", dict);
        }

        void UnsubscribeEvents()
        {
            // Mirrors SubscribeEvents. Init also detaches itself after its first run.
            _appDidInitializeSignal.Event -= Init;
            _appPageSignal.Event -= HandleAppPageSignal;
            _appDictSignal.Event -= HandleDictionaryPageSignal;
            _interactionSignal.Event -= HandleInteractionSignal;
            _swordDetailSignal.Event -= HandleSwordDetailSignal;
            _swordUpgradeSignal.Event -= HandleSwordUpgradedSignal;
            _swordCollectSignal.Event -= HandleSwordCollectSignal;
            _dialogueSignal.Event -= HandleDialogueSignal;
        }

        public void Dispose()
        {
            UnsubscribeEvents();
        }

        void HandleInteractionSignal(string action, AnalyticsSection section, Dictionary<string, object> extraInfo)
        {
            // Gets a hierachy entry. The action name is stored under "interaction", and Add throws
            // if the merged extraInfo already holds that key.
            Dictionary<string, object> dict = GetSectionDictionary(section, AnalyticsSubSection.none);
            dict.Merge(extraInfo);
            dict.Add("interaction", action);
            TrackAction(action, dict);
        }

        void HandleAppPageSignal(string state, AnalyticsSection section, AnalyticsSubSection subsection)
        {
            // Page views carry only the section data; TrackState adds page, pageview and
            // orientation.
            TrackState(state, GetSectionDictionary(section, subsection));
        }

        void HandleDictionaryPageSignal(string state, AnalyticsSection section, AnalyticsSubSection subsection, Dictionary<string, object> extraInfo)
        {
            var dict = GetSectionDictionary(section, subsection);
            // After merging, the dictionary must not already hold page, event_pageview or
            // orientation, because TrackState adds them.
            dict.Merge(extraInfo);
            TrackState(state, dict);
        }

        /// <summary>
        /// The detail signal carries a TelmeRix.Sword, so the name comes from the repository entry
        /// with the same slug. If no entry matches the slug, nothing is sent.
        /// </summary>
        void HandleSwordDetailSignal(TelmeRix.Sword sword, string page)
        {
            if(sword == null || _playerController == null)
            {
                return;
            }
            var contentSword = _swordRepository.GetSwordBySlug(sword.Slug);
            if(contentSword != null) 
            {
                // event_pageview is set here because this event goes through TrackAction, which
                // does not add it. HandleSwordSignal also leaves out the hierachy key.
                var swordBeingViewed = new Dictionary<string, object>(_defaultDictionary)
                {
                    {"page", page},
                    {"sword_name", contentSword.Name},
                    {"event_pageview", "1"}
                };
                HandleSwordSignal("ctn:surely_you_quest:sword detail", AnalyticsSection.swords, swordBeingViewed);
            }
        }

        void HandleSwordUpgradedSignal(Common.Content.Sword sword, string page)
        {
            if (sword == null || _playerController == null)
            {
                return;
            }
            var swordBeingUpgraded = new Dictionary<string, object>(_defaultDictionary)
            {
                {"page", page}, 
                {"sword_name", sword.Name}, 
                {"event_sword_upgraded", "1"},
                {"sword_level", _playerController.GetLevelOfSword(sword.Id).ToString("F2")}
            };
            HandleSwordSignal("surely_you_quest:click:sword:upgrade", AnalyticsSection.swords, swordBeingUpgraded);
        }

        void HandleSwordCollectSignal(Common.Content.Sword sword, string page)
        {
            if (sword == null || _playerController == null)
            {
                return;
            }
            // Same keys as the upgrade event, with event_sword_collected as the flag instead.
            var swordBeingCollected = new Dictionary<string, object>(_defaultDictionary)
            {
                {"page", page},
                {"sword_name", sword.Name},
                {"sword_level", _playerController.GetLevelOfSword(sword.Id).ToString("F2")},
                {"event_sword_collected", "1"}
            };
            HandleSwordSignal("surely_you_quest:click:sword:collect", AnalyticsSection.swords, swordBeingCollected);
        }

        void HandleSwordSignal(string action, AnalyticsSection section, Dictionary<string, object> extraInfo)
        {
            // Sword events leave out the hierachy key. Passing false to TrackAction also leaves
            // out the event_interaction flag, because their own dictionaries carry the event
            // flags.
            Dictionary<string, object> dict = GetSectionDictionary(section, AnalyticsSubSection.none, false);
            dict.Merge(extraInfo);
            TrackAction(action, dict, false);
        }

        private Dictionary<string, object> GetSwordDict(Common.Content.Sword sword)
        {
            return new Dictionary<string, object>
            {
                {"sword_name", sword.Name }
            };
        }

        void Init()
        {
            // Runs once: it unsubscribes itself after registering the attribution logger, so later
            // firings of the app-initialized signal do nothing here.
            Kochava.SetAttributionCallback(AttributionCallback);
            _appDidInitializeSignal.Event -= Init;
        }

        /// <summary>
        /// Returns a new dictionary each time, so callers can add keys without changing the
        /// defaults. With section swords and subsection none, hierachy is
        /// "ayakm|tallavex|tallavex|surely_you_quest|swords|none". The section uses its raw enum
        /// name, while the subsection uses its ToLabel form, with spaces.
        /// </summary>
        Dictionary<string, object> GetSectionDictionary(
            AnalyticsSection section, 
            AnalyticsSubSection subsection = AnalyticsSubSection.none,
            bool hierachy = true)
        {
            // Starts as a copy of the defaults. A none section or subsection adds no key of its
            // own.
            Dictionary<string, object> contextDataVariable =
                new Dictionary<string, object>(_defaultDictionary);

            if (section != AnalyticsSection.none)
                contextDataVariable.Add("section", section.ToString());

            if (subsection != AnalyticsSubSection.none)
                contextDataVariable.Add("subsection", subsection.ToLabel());

            // Only the account section is marked as not requiring authentication. Every other
            // section, including none, gets "requires authentication".
            contextDataVariable.Add(
                "auth_requirement",
                section == AnalyticsSection.account ? "does not require authentication" : "requires authentication");

            if (hierachy)
            {
                // A none section still appears in the path as "none", because this string is built
                // even when the section key was skipped.
                contextDataVariable.Add("hierachy",
                    $"ayakm|tallavex|tallavex|surely_you_quest|{section.ToString()}|{subsection.ToLabel()}");
            }

            return contextDataVariable;
        }

        private void TrackState(string state, Dictionary<string, object> contextDataVariable)
        {
            _currentPage = state;

            // Dictionary.Add throws on an existing key, so callers must not pre-fill
            // event_pageview, page or orientation.
            contextDataVariable.Add("event_pageview", "1");
            contextDataVariable.Add("page", _currentPage);
            contextDataVariable.Add("orientation", GetScreenOrientation());

            // In the editor, the dictionary is still filled and _currentPage updated, but nothing
            // is sent to Adobe.
            if (!Application.isEditor)
            {
                com.adobe.mobile.ADBMobile.TrackState(state, contextDataVariable);
            }
        }

        private void TrackAction(string action, Dictionary<string, object> contextDataVariable, bool interactionEvent = true)
        {
            contextDataVariable.Add("orientation", GetScreenOrientation());
            // Sword handlers pass false. Interaction and dialogue events get event_interaction set
            // to "1".
            if (interactionEvent)
            {
                contextDataVariable.Add("event_interaction", "1");
            }
            if (!Application.isEditor)
            {
                com.adobe.mobile.ADBMobile.TrackAction(action, contextDataVariable);
            }
        }

        private void TrackEvent(string action, Dictionary<string, object> contextDataVariable)
        {
            contextDataVariable.Add("orientation", GetScreenOrientation());
            if (!Application.isEditor)
            {
                com.adobe.mobile.ADBMobile.TrackAction(action, contextDataVariable);
            }
        }

        string GetScreenOrientation()
        {
            // Only the landscape orientations map to Landscape. Portrait, upside-down and
            // auto-rotation all report Portrait.
            if (Screen.orientation == ScreenOrientation.LandscapeLeft ||
                Screen.orientation == ScreenOrientation.Landscape ||
                Screen.orientation == ScreenOrientation.LandscapeRight)
            {
                return "Landscape"; 
            }
            return "Portrait";
        }

        static void AttributionCallback(string data)
        {
            // Only logs the attribution data to the Unity console.
            Debug.Log("kochava Attribution Data " + data);
        }
    }

    public static class AnalyticsExtensions
    {
        public static string ToLabel(this AnalyticsSubSection value)
        {
            // Underscores in the enum name become spaces, so a value named a_b gives "a b", and
            // none gives "none".
            var label = value.ToString();
            return label.Replace("_", " ");
        }

        public static string ToLabel(this AnalyticsContentType value)
        {
            // Same replacement with an adbp: prefix, so none gives "adbp:none".
            var label = value.ToString();
            return $"adbp:{label.Replace("_", " ")}";
        }

    }

    /// <summary>
    /// Payload is the action name, the section and extra context keys, and HandleInteractionSignal
    /// handles it.
    /// </summary>
    public class InteractionSignal : Signal<string, AnalyticsSection, Dictionary<string, object>>
    {
        public class Trigger : TriggerBase { }
    }

    public class AppPageSignal : Signal<string, AnalyticsSection, AnalyticsSubSection>
    {
        public class Trigger : TriggerBase { }
    }

    public class AppDictSignal : Signal<string, AnalyticsSection, AnalyticsSubSection, Dictionary<string, object>>
    {
        public class Trigger : TriggerBase { }
    }

    public class SwordDetailSignal : Signal<TelmeRix.Sword, string>
    {
        public class Trigger : TriggerBase { }
    }

    public class SwordUpgradeSignal : Signal<Common.Content.Sword, string>
    {
        public class Trigger : TriggerBase { }
    }

    public class SwordCollectSignal : Signal<Common.Content.Sword, string>
    {
        public class Trigger : TriggerBase { }
    }

    public class QuestDialogueSignal : Signal
    {
        public class Trigger : TriggerBase {}
    }

    [CreateAssetMenu(fileName = "AnalyticsSignalsInstaller", menuName = "Installers/AnalyticsSignalsInstaller")]
    public class AnalyticsSignalsInstaller : ScriptableObjectInstaller
    {

        #region implemented abstract members of ScriptableObjectInstaller

        public override void InstallBindings()
        {
            // Each signal is bound together with its Trigger, the type that senders such as
            // InteractionTracker and PageTracker inject and call Fire on.
            Container.BindSignal<InteractionSignal>();
            Container.BindTrigger<InteractionSignal.Trigger>();
            
            Container.BindSignal<AppPageSignal>();
            Container.BindTrigger<AppPageSignal.Trigger>();
            
            Container.BindSignal<AppDictSignal>();
            Container.BindTrigger<AppDictSignal.Trigger>();

            Container.BindSignal<SwordDetailSignal>();
            Container.BindTrigger<SwordDetailSignal.Trigger>();

            Container.BindSignal<SwordUpgradeSignal>();
            Container.BindTrigger<SwordUpgradeSignal.Trigger>();

            Container.BindSignal<SwordCollectSignal>();
            Container.BindTrigger<SwordCollectSignal.Trigger>();

            Container.BindSignal<QuestDialogueSignal>();
            Container.BindTrigger<QuestDialogueSignal.Trigger>();
        }

        #endregion

    }


    /// <summary>
    /// Fires an interaction signal when a Button on the same GameObject is clicked while
    /// interactable.
    /// </summary>
    public class InteractionTracker : MonoBehaviour, UnityEngine.EventSystems.IPointerClickHandler
    {

        [SerializeField] string _interaction;
        [SerializeField] string _page;
        [SerializeField] bool _pageViewEvent;
        [SerializeField] AnalyticsSection _section;
        [SerializeField] AnalyticsContentType _contentType;
        [SerializeField] TrackingContent[] _content;
        UnityEngine.UI.Button _button;

        [Serializable]
        public class TrackingContent
        {
            public string Key;
            public string Value;
        }

        InteractionSignal.Trigger _interactionTrigger;

        [Inject]
        void Construct(InteractionSignal.Trigger interactionTrigger)
        {
            _interactionTrigger = interactionTrigger;
        }

        void Start()
        {
            // If this GameObject has no Button, _button stays null and clicks are ignored.
            _button = GetComponent<UnityEngine.UI.Button>();
        }

        public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
        {
            // Both _page and _interaction must be set, or the click is dropped without a signal.
            if(_button && _button.IsInteractable() && !string.IsNullOrEmpty(_page) && !string.IsNullOrEmpty(_interaction))
            {
                var dict = new Dictionary<string, object>
                {
                    {"page", _page },
                    {"content_type", _contentType.ToLabel()}
                };
                // An entry whose key is already present, including page and content_type or an
                // earlier duplicate, is skipped, so the first value wins.
                for (int i = 0; i < _content.Length; i++)
                {
                    if (!dict.ContainsKey(_content[i].Key))
                    {
                        dict.Add(_content[i].Key, _content[i].Value);
                    }
                }
                // A content entry keyed event_pageview must not be combined with this flag,
                // because Add throws on an existing key.
                if (_pageViewEvent)
                {
                    dict.Add("event_pageview", "1");
                }
                // This dictionary becomes extraInfo in HandleInteractionSignal, which adds the
                // section keys, hierachy and interaction name.
                _interactionTrigger.Fire(_interaction, _section, dict);
            }
        }
    }

    /// <summary>
    /// Fires a page signal every time the GameObject is enabled, not only on the first load.
    /// </summary>
    public class PageTracker : MonoBehaviour
    {
        [Tooltip("call that will be fired OnEnable")]
        [SerializeField] string _stateCall;
        [SerializeField] AnalyticsSection _section;
        [SerializeField] AnalyticsSubSection _subsection;
        [SerializeField] bool _sendUserRank;
        
        [Inject] AppPageSignal.Trigger _appPageTrigger;
        [Inject] AppDictSignal.Trigger _appDictTrigger;
        [Inject] PlayerController _playerController;

        void OnEnable()
        {
            // An empty _stateCall turns the tracker off.
            if (!string.IsNullOrEmpty(_stateCall))
            {
                if (_sendUserRank)
                {
                    var rankInfo = _playerController.GetRankInfo();
                    // The rank is floored, so 4.7 is sent as "4". It goes through AppDictSignal so
                    // it is merged with the section data.
                    var rank = Mathf.FloorToInt(rankInfo.Rank);
                    var dict = new Dictionary<string, object> { { "user_rank", rank.ToString() } };
                    _appDictTrigger.Fire(_stateCall, _section, _subsection, dict);
                }
                else
                {
                    _appPageTrigger.Fire(_stateCall, _section, _subsection);
                }
            }
        }
    }

}
