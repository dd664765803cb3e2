/*
 * Zenject signal carrying one ErrorVO.Error, fired through its nested Trigger class.
 */
using Melvevia.Response;
using Zenject;

namespace Melvevia.Signals
{
	public class GenericErrorSignal : Signal<ErrorVO.Error>
	{
		public class Trigger : TriggerBase {}
	}
}
