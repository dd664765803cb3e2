// Stand-in for the Java side of Unity's Android player that plug-ins call back through
// (com.unity3d.player.UnityPlayer.UnitySendMessage): the message is delivered on a later frame to the method of that
// name on the components of the active GameObject of that name, as Unity does; a missing object or method is logged.
using System.Linq;

namespace UnityEngine.Android
{
	public static class UnityPlayer
	{
		public static void UnitySendMessage(string gameObjectName, string methodName, string message)
		{
			PluginThread.RunLater(0f, () => Deliver(gameObjectName, methodName, message));
		}

		private static void Deliver(string gameObjectName, string methodName, string message)
		{
			var target = GameObject.Find(gameObjectName);
			if (target == null)
			{
				Debug.LogWarning("UnitySendMessage: object " + gameObjectName + " not found");
				return;
			}
			var receivers = target.GetComponents<MonoBehaviour>()
				.Where(mb => PlayerLoop.FindMessage(mb.GetType(), methodName) != null).ToList();
			if (receivers.Count == 0) Debug.LogWarning("UnitySendMessage: " + methodName + " has no receiver on " + gameObjectName);
			foreach (var mb in receivers) PlayerLoop.Send(mb, methodName, message);
		}
	}
}
