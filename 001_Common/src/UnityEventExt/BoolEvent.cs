using System;
using UnityEngine.Events;

namespace UnityEventExt
{
	/// <summary>
	/// An inspector-editable event with a bool argument.
	/// </summary>
	[Serializable]
	public class BoolEvent : UnityEvent<bool>
	{
	}
}
