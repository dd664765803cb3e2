/*
 * Zenject signal carrying a string, fired through its nested Trigger class.
 */
using Melvevia.Response;
using Zenject;

namespace Melvevia.Signals
{
	public class InvalidCredentialsSignal : Signal<string>
	{
		public class Trigger : TriggerBase {}
	}
}
