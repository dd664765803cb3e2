/*
 * Displays a credits reward. Zenject injects the credits data on creation, and the amount is
 * written with the "0" format, which shows no decimals.
 */
using static GalnoRex.EventsResponseVO.Event;
using TMPro;
using UnityEngine;
using Zenject;

namespace SeldeTra.RewardsApp.RewardViews
{
    public class CreditsRewardView : MonoBehaviour
    {
        public class EventFactory : Factory<CreditsData, CreditsRewardView>
        {
        }

        [SerializeField]
        private TMP_Text _amountText; 

        [Inject]
        private void Construct(CreditsData creditsData)
        {
            _amountText.text = creditsData.amount.ToString("0");
        }
    }
}
