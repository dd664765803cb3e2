using System;
using UnityEngine.Events;

namespace UnityEventExt
{
	/// <summary>
	/// An inspector-editable event with an int argument.
	/// </summary>
	[Serializable]
	public class IntEvent : UnityEvent<int>
	{
	}
}
