/*
 * Defines a sword asset: serialized tuning data plus localized text, upgrade level and save state.
 * Display strings come from the Localizer with keys built from the tag; they are cached on first
 * read and refetched when the language changes while the asset is enabled. Attack and upgrade cost
 * come from Level and the stat variation through Balancing. LevelUp spends the player's splints to
 * raise Level, and Load and Save carry Level and the new-sword flag through an archive.
 */
using System;
using UnityEngine;
using SVGImporter;
using TelmeRix;

namespace TelmeRix {
    public class Sword : ScriptableObject, IArchivable
    {
        /// <summary>
        /// Prefix for every localization key; for example, a tag X gives [X_name], [X_description],
        /// [X_unlock], [X_ability_title] and [X_ability_description].
        /// </summary>
        [SerializeField]
        string _tag;

        [SerializeField]
        string _slug;

        /// <summary>
        /// Resources path of the UI graphic, loaded on each read of UiGraphic.
        /// </summary>
        [AssetPath(typeof(SVGAsset))]
        [SerializeField, Space(10)] 
        string _uiSvgGraphic;

        [SerializeField, AssetPath(typeof(SVGAsset))] 
        string _gameSvgGraphic;

        [SerializeField, Space(10)]
        AudioClip _swordVoiceOver;

        [SerializeField]
        AudioClip _abilityClip;

        [SerializeField, Space(10)] 
        Element.Type _elementType;

        [SerializeField]
        float _weight;

        [SerializeField] 
        int _shopLevel;

        [SerializeField, Tooltip("Only used if the sword can be bought in the store")] 
        float _cost;

        /// <summary>
        /// Passed with a level to Balancing for both attack and upgrade cost.
        /// </summary>
        [SerializeField] 
        float _statVariation;

        [SerializeField, Range(0, 1)] 
        float _dropWeight;

        [SerializeField, Space(10)] 
        SVGAsset _activeIcon;

        /// <summary>
        /// Asset path of the ActiveAbility, kept as a string.
        /// </summary>
        [SerializeField, AssetPath(typeof(ActiveAbility))] 
        string _activeAbility;

        [SerializeField] float _abilityChargeIncrease;

        [SerializeField]
        float _abilityActivateTime = 2;

        /// <summary>
        /// Localized text caches; null or empty means not fetched yet, so the getters fill them on
        /// demand.
        /// </summary>
        string _name;
        string _description;
        string _lockedDescription;
        string _activeName;
        string _activeDescription;

        #region events

        /// <summary>
        /// A ScriptableObject's OnEnable and OnDisable bracket its loaded lifetime, so the
        /// subscription lasts while the asset is loaded.
        /// </summary>
        void OnEnable()
        {
            Localizer.LanguageChanged += OnLanguageChanged;
        }

        void OnDisable()
        {
            Localizer.LanguageChanged -= OnLanguageChanged;
        }

        void OnLanguageChanged(string language)
        {
            // All five strings are refetched at once so the cached text matches the new language.
            _name = Localizer.Localize("["+_tag+"_name]");
            _description = Localizer.Localize("["+_tag+"_description]");
            _lockedDescription = Localizer.Localize("["+_tag+"_unlock]");
            _activeName = Localizer.Localize("["+_tag+"_ability_title]");
            _activeDescription = Localizer.Localize("["+_tag+"_ability_description]");
        }
        #endregion

        #region properties

        public string Slug
        {
            get
            {
                // Null or empty gives an empty string; any other slug comes back lowercased.
                if (string.IsNullOrEmpty(_slug)) return string.Empty;

                return _slug.ToLower();
            }
        }

        public string Name
        {
            get
            {
                // A key that localizes to an empty string is looked up again on every read.
                if (string.IsNullOrEmpty(_name))
                {
                    _name = Localizer.Localize("["+_tag+"_name]");
                }
                return _name;
            }
        }

        public string Description
        {
            get
            {
                if (string.IsNullOrEmpty(_description))
                {
                    _description = Localizer.Localize("["+_tag+"_description]");
                }
                return _description;
            }
        }

        public string LockedDescription
        {
            get
            {
                if (string.IsNullOrEmpty(_lockedDescription))
                {
                    _lockedDescription = Localizer.Localize("["+_tag+"_unlock]");
                }
                return _lockedDescription;
            }
        }

        public string Tag
        {
            get
            {
                return _tag;
            }
        }

        public AudioClip SwordVoiceOver
        {
            get
            {
                return _swordVoiceOver;
            }
        }

        public AudioClip AbilityClip
        {
            get
            {
                return _abilityClip;
            }
        }

        public float AbilityActivateTime
        {
            get
            {
                return _abilityActivateTime;
            }
        }

        public SVGAsset UiGraphic
        {
            get
            {
                // Each read calls Resources.Load again; nothing is cached here.
                return Resources.Load<SVGAsset>(_uiSvgGraphic);
            }
        }

        public SVGAsset GameGraphic
        {
            get
            {
                return Resources.Load<SVGAsset>(_gameSvgGraphic);
            }
        }

        public Element.Type ElementType
        {
            get
            {
                return _elementType;
            }
        }

        public float Attack
        {
            get
            {
                // Attack uses the current upgrade level, while ShopAttack uses the fixed shop
                // level, both with the same stat variation.
                return Balancing.GetPlayerAttack(Level, _statVariation);
            }
        }

        public float ShopAttack
        {
            get
            {
                return Balancing.GetPlayerAttack(_shopLevel, _statVariation);
            }
        }

        /// <summary>
        /// Set by LevelUp, ApplyLevel and Load.
        /// </summary>
        public int Level { get; private set; }

        public float Weight
        {
            get
            {
                return _weight;
            }
        }

        public int ShopLevel
        {
            get
            {
                return _shopLevel;
            }
        }

        public string ActiveName
        {
            get
            {
                if (string.IsNullOrEmpty(_activeName))
                {
                    _activeName = Localizer.Localize("["+_tag+"_ability_title]");
                }
                return _activeName;
            }
        }

        public string ActiveDescription
        {
            get
            {
                if (string.IsNullOrEmpty(_activeDescription))
                {
                    _activeDescription = Localizer.Localize("["+_tag+"_ability_description]");
                }
                return _activeDescription;
            }
        }

        public SVGAsset ActiveIcon
        {
            get
            {
                return _activeIcon;
            }
        }

        public string ActiveAbility
        {
            get
            {
                return _activeAbility;
            }
        }

        public float LevelSplints
        {
            get
            {
                // Cost of the next upgrade, floored to whole splints; for example, a Balancing
                // result of 12.7 for Level + 1 gives 12.
                return Mathf.Floor(Balancing.GetSwordUpgradeCost(Level + 1, _statVariation));
            }
        }

        public float Cost
        {
            get
            {
                return _cost;
            }
        }

        public float DropWeight
        {
            get { return _dropWeight; }
        }

        public float AbilityChargeIncrease
        {
            get
            {
                return _abilityChargeIncrease;
            }
        }

        /// <summary>
        /// Saved as 1 or 0 by Save.
        /// </summary>
        public bool IsNewSword { get; set; }

        #endregion

        public void LevelUp()
        {
            Player player = Player.Instance;

            // LevelSplints is read before Level changes, so the check and the deduction both use
            // the current upgrade's cost; with too few splints, only a warning is logged.
            if (player.Splints >= LevelSplints)
            {
                player.Splints -= LevelSplints;

                Level++;

                // Reports the sword's new level under the MaxSwordLevel statistic.
                TrophyController.Instance.SetValue("MaxSwordLevel", Level);
            }
            else
            {
                Debug.LogWarning("You do not have enough splints to do this action");
            }
        }

        public void ApplyLevel(int newLevel)
        {
            // Sets Level directly, with no splint cost and no trophy update.
            Level = newLevel;
        }

        public float GetUpgradedAttackValue()
        {
            // Attack one level up, without changing Level.
            return Balancing.GetPlayerAttack(Level + 1, _statVariation);
        }

        #region Archival

        public void Load(Archive archive)
        {
            // Missing keys default to level 0 and not new.
            Level = archive.LoadInt("level", 0);
            IsNewSword = archive.LoadInt("IsNewSword", 0) == 1;
        }

        public void Save(Archive archive)
        {
            archive.Save("level", Level);
            archive.Save("IsNewSword", IsNewSword ? 1 : 0);
        }
        #endregion
    }
}
