// Stand-in for Zenject's attribute, exception and lifecycle interfaces: [Inject], ZenjectException, IInitializable,
// ITickable and ILateTickable (System.IDisposable is the fourth lifecycle interface).
using System;

namespace Zenject
{
	/// <summary>Marks a constructor, field, property or method that the container fills when it builds or injects
	/// an object.</summary>
	[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
	public sealed class InjectAttribute : Attribute { }

	public class ZenjectException : Exception
	{
		public ZenjectException(string message) : base(message) { }
	}

	/// <summary>Called once when its context starts, for objects bound to this interface.</summary>
	public interface IInitializable
	{
		void Initialize();
	}

	/// <summary>Called every frame from its context's Update, for objects bound to this interface.</summary>
	public interface ITickable
	{
		void Tick();
	}

	/// <summary>Called every frame from its context's LateUpdate, for objects bound to this interface.</summary>
	public interface ILateTickable
	{
		void LateTick();
	}
}
