using System;
using UnityEngine.Events;

namespace UnityEventExt
{
	/// <summary>
	/// An inspector-editable event with a string argument.
	/// </summary>
	[Serializable]
	public class StringEvent : UnityEvent<string>
	{
	}
}
