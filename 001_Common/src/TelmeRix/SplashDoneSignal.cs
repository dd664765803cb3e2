using Zenject;

namespace TelmeRix
{
	/// <summary>
	/// Fired when the splash videos have played at start.
	/// </summary>
	public class SplashDoneSignal : Signal
	{
		public class Trigger : TriggerBase {}
	}
}
