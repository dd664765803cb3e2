using System;
using System.Globalization;
using UnityEngine;

namespace TelmeRix
{
    /// <summary>
    /// The local game state of the player: tutorial and story progress, splints, the charge of the
    /// sword ability, the party, the difficulty and what rewarded ads gave. One instance lives in
    /// the persistent scene. It starts as a new player, from the authored fields; SaveData then
    /// gives it the saved state through the Archive.
    /// Not the same as Common.User.Player, the player's profile at the backend.
    /// </summary>
    public class Player : MonoBehaviour, IArchivable
    {
        public static Player Instance { get; private set; }

        [SerializeField]
        Party _party = new Party();

        [SerializeField]
        Difficulty _difficulty = new Difficulty();

        /// <summary>
        /// Charge at which the sword ability can be used.
        /// </summary>
        [SerializeField]
        float _abilityChargeThreshold = 100;

        IncentifiedAds _incentifiedAds = new IncentifiedAds();

        void Awake()
        {
            if (Instance != null)
                throw new Exception("Multiple instances of singleton Player.");
            Instance = this;

            // Every key is missing from an empty archive, so everything takes its start value.
            Load(new Archive());
        }

        void OnDestroy()
        {
            Instance = null;
        }

        #region properties

        /// <summary>
        /// Tutorial step: 0 is a new player who has not seen the intro; from 3 on the tutorial is
        /// over.
        /// </summary>
        public int TutorialIndex { get; set; }

        public int StoryIndex { get; set; }

        public float Splints { get; set; }

        public float AbilityCharge { get; set; }

        public float AbilityChargeThreshold
        {
            get
            {
                return _abilityChargeThreshold;
            }
        }

        public int EncountersWon { get; set; }

        public bool VisitedFirstTown { get; set; }

        /// <summary>
        /// When the game was last saved, as DateTime.ToBinary of the UTC time written as a decimal
        /// string; empty for a player who never saved.
        /// </summary>
        public string LastTime { get; private set; }

        public Party Party
        {
            get
            {
                return _party;
            }
        }

        public Difficulty Difficulty
        {
            get
            {
                return _difficulty;
            }
        }

        public IncentifiedAds IncentifiedAds
        {
            get
            {
                return _incentifiedAds;
            }
        }

        #endregion

        /// <summary>
        /// Puts the game's assets back to their start: every sword to level 0 and not new, every
        /// health item to its start amount, every trophy not completed. Assets keep their state
        /// for as long as they are loaded, so this runs before the save is loaded into them.
        /// </summary>
        public void ResetScriptableObjects()
        {
            // An empty archive holds no key, so each asset loads its defaults.
            foreach (Sword sword in SwordCollection.Instance.GetAllSwordsList(false))
            {
                sword.Load(new Archive());
            }
            foreach (HealthItem item in HealthCollection.Instance.GetAllItems())
            {
                item.Load(new Archive());
            }
            foreach (Trophy trophy in TrophyController.Instance.Trophies)
            {
                trophy.Initialize(false);
            }
        }

        #region Archival

        public void Load(Archive archive)
        {
            TutorialIndex = archive.LoadInt("tutorialIndex", 0);
            StoryIndex = archive.LoadInt("storyIndex", 0);
            Splints = archive.LoadFloat("splints", 0);
            AbilityCharge = archive.LoadFloat("abilityCharge", 0);
            EncountersWon = archive.LoadInt("encountersWon", 0);
            VisitedFirstTown = archive.LoadInt("visitedFirstTown", 0) == 1;
            LastTime = archive.LoadStr("lastTime", string.Empty);
            archive.Load("party", _party);
            archive.Load("difficulty", _difficulty);
            archive.Load("incentifiedAds", _incentifiedAds);
        }

        /// <summary>
        /// Also records the time of this save as LastTime, which the recap in HQ counts the hours
        /// away from.
        /// </summary>
        public void Save(Archive archive)
        {
            LastTime = DateTime.UtcNow.ToBinary().ToString(CultureInfo.InvariantCulture);

            archive.Save("tutorialIndex", TutorialIndex);
            archive.Save("storyIndex", StoryIndex);
            archive.Save("splints", Splints);
            archive.Save("abilityCharge", AbilityCharge);
            archive.Save("encountersWon", EncountersWon);
            archive.Save("visitedFirstTown", VisitedFirstTown ? 1 : 0);
            archive.Save("lastTime", LastTime);
            archive.Save("party", _party);
            archive.Save("difficulty", _difficulty);
            archive.Save("incentifiedAds", _incentifiedAds);
        }

        #endregion
    }
}
