/*
 * Wires two optional buttons to the Helpshift SDK: one opens the FAQs, the other opens a
 * conversation, each with name and email hidden and full privacy on. Start adds the listeners,
 * then fetches and installs the SDK instance that both click handlers later use.
 */
using UnityEngine;
using UnityEngine.UI;
using Helpshift;
using System.Collections.Generic;

public class HelpshiftView : MonoBehaviour
{
		[SerializeField] private Button _faqButton;
		[SerializeField] private Button _contactButton;

		private HelpshiftSdk _help;

		private void Start ()
		{
				if (_faqButton != null) {
						_faqButton.onClick.AddListener (OnFaqClick);
				}

				if (_contactButton != null) {
						_contactButton.onClick.AddListener (OnContactClick);
				}

				_help = HelpshiftSdk.getInstance ();

				_help.install ();
		}

		private void OnContactClick ()
		{
			var contactConfig = new Dictionary<string, object> ();
			contactConfig.Add ("hideNameAndEmail", "yes");
			contactConfig.Add ("enableFullPrivacy", "yes");

			_help.showConversation (contactConfig);
		}

		private void OnFaqClick ()
		{
			var faqConfig = new Dictionary<string, object> ();
			faqConfig.Add ("hideNameAndEmail", "yes");
			faqConfig.Add ("enableFullPrivacy", "yes");

			_help.showFAQs (faqConfig);
		}
}
