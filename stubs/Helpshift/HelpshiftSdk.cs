// Stand-in for the Helpshift support SDK (Helpshift.HelpshiftSdk): the support service cannot be had here. The one
// instance records what the game asks of it, that it was installed and each support screen it was asked to show
// (the FAQs or a conversation with support) with the options given, where the host's part and tests read it.
using System.Collections.Generic;

namespace Helpshift
{
	public class HelpshiftSdk
	{
		/// <summary>A support screen the game asked for: "FAQs" or "Conversation", and its options.</summary>
		public sealed class Screen
		{
			public readonly string Name;
			public readonly Dictionary<string, object> Options;

			internal Screen(string name, Dictionary<string, object> options)
			{
				Name = name;
				Options = new Dictionary<string, object>(options);
			}
		}

		private static HelpshiftSdk _instance;

		/// <summary>How many times the SDK was installed.</summary>
		public static int Installs { get; private set; }

		/// <summary>The screens shown, in order.</summary>
		public static readonly List<Screen> Shown = new List<Screen>();

		public static HelpshiftSdk getInstance()
		{
			return _instance ?? (_instance = new HelpshiftSdk());
		}

		public void install()
		{
			Installs++;
		}

		public void showFAQs(Dictionary<string, object> configMap)
		{
			Shown.Add(new Screen("FAQs", configMap));
		}

		public void showConversation(Dictionary<string, object> configMap)
		{
			Shown.Add(new Screen("Conversation", configMap));
		}

		/// <summary>Forgets what was recorded (the host's part, at a new run).</summary>
		public static void Clear()
		{
			Installs = 0;
			Shown.Clear();
		}
	}
}
