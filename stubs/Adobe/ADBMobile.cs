// Stand-in for Adobe Mobile Services' Unity plug-in (com.adobe.mobile.ADBMobile): every state and action hit the game
// sends is recorded with a copy of its context data, in the order sent, where the host's part and tests read it.
using System.Collections.Generic;

namespace com.adobe.mobile
{
	public static class ADBMobile
	{
		/// <summary>One hit sent to the analytics service: the state or action name and its context data.</summary>
		public sealed class Hit
		{
			public readonly string Name;
			public readonly Dictionary<string, object> ContextData;

			internal Hit(string name, Dictionary<string, object> contextData)
			{
				Name = name;
				ContextData = contextData == null ? null : new Dictionary<string, object>(contextData);
			}
		}

		/// <summary>The page states tracked, in order.</summary>
		public static readonly List<Hit> States = new List<Hit>();

		/// <summary>The actions tracked, in order.</summary>
		public static readonly List<Hit> Actions = new List<Hit>();

		public static void TrackState(string state, Dictionary<string, object> contextData)
		{
			States.Add(new Hit(state, contextData));
		}

		public static void TrackAction(string action, Dictionary<string, object> contextData)
		{
			Actions.Add(new Hit(action, contextData));
		}

		/// <summary>Forgets the hits recorded so far (the host's part, at a new run).</summary>
		public static void Clear()
		{
			States.Clear();
			Actions.Clear();
		}
	}
}
