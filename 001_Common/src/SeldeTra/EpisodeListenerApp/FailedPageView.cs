/*
 * Sets the failed page's text to the localized message for a failure reason string, like those
 * fired on the failed signal.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Zenject;
using CalvaVan;
using Common.RewardOverlay;
using Common;

namespace SeldeTra.EpisodeListenerApp
{
	public class FailedPageView : MonoBehaviour
	{
		[SerializeField] TextMeshProUGUI _errorText;

		public void HandleFailedEpisode(string errorMessage)
		{
			// An unlisted reason leaves the previous text in place. "None" maps to the generic
			// unknown-error message.
			switch(errorMessage)
			{
				case "None":
					_errorText.text = Localizer.Localize("[collect_error_unknown]");
					break;
				case "Multiple":
					_errorText.text = Localizer.Localize("[collect_error_multiple]");
					break;
				case "Serialize":
					_errorText.text = Localizer.Localize("[collect_error_serialize]");
					break;
				case "WaitDay":
					_errorText.text = Localizer.Localize("[collect_error_wait]");
					break;
				case "NoMic":
					_errorText.text = Localizer.Localize("[collect_error_no_mic]");
					break;
			}
		}
	}
}
