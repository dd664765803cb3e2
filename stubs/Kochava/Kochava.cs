// Stand-in for the Kochava attribution SDK's Unity component (Kochava): the object the game makes from its prefab, and
// the attribution callback the game gives the SDK. The callback is recorded; the SDK calls it with this install's
// attribution data (JSON) once the service answers, which here is when the host's part gives that answer
// (ReceiveAttribution).
using UnityEngine;

public class Kochava : MonoBehaviour
{
	public delegate void AttributionCallback(string data);

	/// <summary>The callback the game set, or null.</summary>
	public static AttributionCallback Callback { get; private set; }

	public static void SetAttributionCallback(AttributionCallback callback)
	{
		Callback = callback;
	}

	/// <summary>The service answers with this install's attribution data: the callback set, if any, receives it.</summary>
	public static void ReceiveAttribution(string data)
	{
		if (Callback != null) Callback(data);
	}
}
