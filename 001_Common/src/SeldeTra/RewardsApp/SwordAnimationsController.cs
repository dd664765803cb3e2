/*
 * Runs the full presentation of a sword reward and returns one promise that resolves when it is
 * over. ShowSword records the sword's old and new XP levels, fires the collect signal, then chains
 * the main view's steps: set the image, play the level transition and fire the upgrade signal if
 * XP rose. The chain then either flies the sword to the mobile icon and pays out currency when the
 * mobile collection has no sword with that slug, or fuses or adds the matching sword. Quit ends
 * every run and resolves the stored promise.
 */
using Common;
using Common.Content;
using Common.Repositories;
using Common.User;
using static GalnoRex.EventsResponseVO.Event;
using CalvaVan.Utils;
using RSG;
using Miteza.Analytics;
using UnityEngine;
using Zenject;

namespace SeldeTra.RewardsApp
{
    public class SwordAnimationsController : MonoBehaviour
    {
        /// <summary>
        /// Promise handed back by ShowSword, replaced on each call and resolved only by Quit.
        /// </summary>
        private Promise _showSequence; 
        /// <summary>
        /// Levels are fractional: the whole part is the level number and the remainder is the
        /// progress bar fill.
        /// </summary>
        private float _previousLevel = 0f;
        private float _currentLevel = 0f;
        private int _currentXp = 0;
        private int _previousXp = 0;

        [SerializeField]
        private SwordAnimationsMainView _mainView;
        [SerializeField]
        private RewardPageView _gemsView;
        [SerializeField]
        private TMPro.TMP_Text _calvavanInfoText;
        [SerializeField]
        private TMPro.TMP_Text _currencyText;

        [Inject]
        SwordRepository _swordRepository;
        [Inject]
        PlayerController _playerController;

        [Inject]
        private SwordCollectSignal.Trigger _collectTrigger;

        [Inject]
        private SwordUpgradeSignal.Trigger _upgradeTrigger;

        public IPromise Show(SwordUnlockData sword)
        {
            return ShowSword(sword.swordId, sword.amount);
        }

        public IPromise ShowSword(uint id, int amount)
        {
            _showSequence = new Promise();
            Sword newSword = _swordRepository.GetSwordById(id); 

            CheckLevel(id, amount);

            _collectTrigger.Fire(newSword, "ctn:surely_you_quest:episode listener");

            // Matches the reward to the mobile collection by slug. A null result means no sword
            // there has that slug, and it selects the currency branch below.
            TelmeRix.Sword newMobileSword = SwordCollection.Instance.GetSwordBySlug(newSword.Slug);
            if (newMobileSword == null)
            {
                _calvavanInfoText.text = Localizer.Localize("[label_in_calvavan]");
            }
            else
            {
                _calvavanInfoText.text = Localizer.Localize("[label_in_both]");
            }

            // The image is first set at the floored previous level. Finally then runs Quit after
            // success or rejection, so a failed image download still ends the sequence.
            _mainView
                .ApplySword(newSword, Mathf.FloorToInt(_previousLevel))
                .Then(() => _mainView.ShowTransitionIn(_previousLevel, _currentLevel))
                .Then(() =>
                {                   
                    // Equal XP, as on a first unlock, fires no upgrade signal.
                    if(_currentXp > _previousXp)
                    {
                        _upgradeTrigger.Fire(newSword, "ctn:surely_you_quest:episode listener");
                    }

                    if (newMobileSword == null)
                    {
                        return _mainView.MoveToMobile().Then(() =>
                        {
                            _calvavanInfoText.text = Localizer.Localize("[label_free_jemms]");
                            float rounded;
                            // Example: a reward of 347.6 becomes 300 before it is shown and added
                            // to Splints.
                            float newScore = Balancing.GetEncounterLootReward(TelmeRix.Player.Instance.Difficulty.EnemyLevel);
                            rounded = GetRounded(newScore);
                            _currencyText.text = rounded.FormatCurrency();
                            TelmeRix.Player.Instance.Splints += rounded;
                        })
                        .Then(() => _gemsView.Show());
                    }
                    else
                    {
                        // An owned sword is fused through ShowFuse, which adds it; a new one is
                        // only added.
                        if (SwordCollection.Instance.ContainsSword(newMobileSword))
                        {
                            return _mainView.ShowFuse(newMobileSword);
                        }

                        SwordCollection.Instance.AddSwordToInventory(newMobileSword, false);
                        return Promise.Resolved();
                    }
                })
                .Finally(Quit);

            return _showSequence;
        }

        /// <summary>
        /// Rounds to the nearest integer, then keeps only the leading digit. Example: 348 becomes
        /// 34 with magnitude 10, then 3 with magnitude 100, giving 300. Values under 10 are only
        /// rounded.
        /// </summary>
        public float GetRounded(float value)
        {
            var next = Mathf.Round(value);
            var magnitud = 1;
            while (next >= 10)
            {
                next = (next - next % 10) / 10;
                magnitud *= 10;
            }
            return next * magnitud;
        }

        private void CheckLevel(uint swordId, int gainedXp)
        {
            // Previous XP is this value minus the gain, so the stored XP is taken as already
            // including the gain.
            _currentXp = _playerController.GetXpOfSword(swordId);
            _previousXp = _currentXp - gainedXp;

            // A previous XP of 0 marks a first unlock, and setting it to the gained XP makes both
            // levels equal, so no level-up shows. Example: gaining 50 with a current XP of 50
            // gives a previous XP of 50.
            if (_previousXp == 0)
            {
                _previousXp = gainedXp;
            }

            // The previous level is held at 1 or more, so the transition never starts below level
            // 1.
            _previousLevel = Mathf.Max(1, XpUtils.SwordLevelFromXp(_previousXp));
            _currentLevel = XpUtils.SwordLevelFromXp(_currentXp);

            Debug.LogFormat("xp to add:{0}, currentXp:{1}, previousXp:{2}, previousLevel:{3}, currentLevel{4}", 
                gainedXp, 
                _currentXp, 
                _previousXp,
                _previousLevel,
                _currentLevel);
        }

        private void Quit()
        {
            if (_showSequence == null || _showSequence.CurState != PromiseState.Pending)
            {
                // Promise was already resolved
                return;
            }

            // A destroyed view, which Unity reports as null, can't be hidden, so the promise
            // resolves at once.
            if (_mainView == null)
            {
                _showSequence.Resolve();
                return;
            }

            //Just in case
            SaveData.Save();

            _mainView
                .Hide()
                .Done(() => _showSequence.Resolve());
        }
    }
}
