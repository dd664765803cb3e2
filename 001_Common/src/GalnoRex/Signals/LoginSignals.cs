using Zenject;

namespace GalnoRex.Signals
{
	/// <summary>
	/// Fired once both the identity token and the backend token are in hand.
	/// </summary>
	public class LoggedInSignal : Signal
	{
		public class Trigger : TriggerBase {}
	}

	/// <summary>
	/// Fired after the tokens of a logout are forgotten, before the next login starts.
	/// </summary>
	public class LoggedOutSignal : Signal
	{
		public class Trigger : TriggerBase {}
	}
}
