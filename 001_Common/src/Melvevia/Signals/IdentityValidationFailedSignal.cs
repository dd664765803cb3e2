/*
 * Zenject signal carrying a string, with a nested Trigger class used to fire it.
 */
using Melvevia.Response;
using Zenject;

namespace Melvevia.Signals
{
	public class IdentityValidationFailedSignal : Signal<string>
	{
		public class Trigger : TriggerBase {}
	}
}
