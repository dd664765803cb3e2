using RestSharp;
using Zenject;

namespace GalnoRex.Signals
{
	/// <summary>
	/// The backend refused the request's tokens; listeners get new ones.
	/// </summary>
	public class AuthorizationErrorSignal : Signal<ErrorResponseVO>
	{
		public class Trigger : TriggerBase {}
	}

	/// <summary>
	/// An error answer of the backend: the error, the formatted request and answer, and the answer.
	/// </summary>
	public class BackendErrorSignal : Signal<ErrorResponseVO, string, IRestResponse>
	{
		public class Trigger : TriggerBase {}
	}

	/// <summary>
	/// The id of the item on cooldown and the seconds left.
	/// </summary>
	public class CooldownErrorSignal : Signal<uint, int>
	{
		public class Trigger : TriggerBase {}
	}

	/// <summary>
	/// A request that got no answer: the message, the formatted request, and the response if any.
	/// </summary>
	public class NetworkErrorSignal : Signal<string, string, IRestResponse>
	{
		public class Trigger : TriggerBase {}
	}
}
