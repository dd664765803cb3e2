// Stand-in for UnityEngine.MonoBehaviour: coroutines; the engine messages (Awake, Start, Update, ...) are
// called by PlayerLoop.
using System.Collections;
using System.Linq;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool Awoken, Started, EnableCalled;

		public bool useGUILayout { get; set; }

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine); }

		public Coroutine StartCoroutine(string methodName)
		{
			var method = PlayerLoop.FindMessage(GetType(), methodName);
			return StartCoroutine((IEnumerator)method.Invoke(this, null));
		}

		public void StopCoroutine(Coroutine routine) { Coroutines.Stop(routine); }
		public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, routine); }
		public void StopAllCoroutines() { Coroutines.StopAll(this); }

		public static void print(object message) { Debug.Log(message); }
	}

	/// <summary>An asset holding data; its OnEnable runs when it is created or loaded.</summary>
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		public static ScriptableObject CreateInstance(System.Type type)
		{
			var so = (ScriptableObject)ObjectCopier.NewInstance(type);
			so.name = "";
			PlayerLoop.Send(so, "Awake");
			PlayerLoop.Send(so, "OnEnable");
			return so;
		}
	}
}
