using Zenject;

namespace Common
{
	/// <summary>
	/// Carries the id whose cooldown has just ended.
	/// </summary>
	public class CooldownReadySignal : Signal<uint>
	{
		public class Trigger : TriggerBase {}
	}
}
