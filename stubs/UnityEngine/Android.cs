// Stand-in for Unity's Android Java bridge: a call reaches the stand-in that the host's part registered for the
// Java class name (Host.RegisterJavaClass); for any other class nothing happens and defaults come back.
using System;

namespace UnityEngine
{
	/// <summary>Answers the calls made on one Java class or object: (object, method, arguments) → result.</summary>
	public delegate object JavaStandIn(AndroidJavaObject self, string method, object[] args);

	public class AndroidJavaObject : IDisposable
	{
		public string ClassName { get; }

		public AndroidJavaObject(string className, params object[] args)
		{
			ClassName = className;
			Invoke("<init>", args);
		}

		private object Invoke(string method, object[] args)
		{
			return Host.JavaClasses.TryGetValue(ClassName, out var standIn) ? standIn(this, method, args) : null;
		}

		private T Invoke<T>(string method, object[] args)
		{
			var result = Invoke(method, args);
			if (result is T t) return t;
			if (result == null && typeof(T) == typeof(AndroidJavaObject) && !Host.JavaClasses.ContainsKey(ClassName))
				return (T)(object)new AndroidJavaObject("java.lang.Object");
			return default(T);
		}

		public void Call(string method, params object[] args) { Invoke(method, args); }
		public T Call<T>(string method, params object[] args) { return Invoke<T>(method, args); }
		public void CallStatic(string method, params object[] args) { Invoke(method, args); }
		public T CallStatic<T>(string method, params object[] args) { return Invoke<T>(method, args); }
		public T Get<T>(string field) { return Invoke<T>("get:" + field, new object[0]); }
		public T GetStatic<T>(string field) { return Invoke<T>("get:" + field, new object[0]); }
		public void Set<T>(string field, T value) { Invoke("set:" + field, new object[] { value }); }
		public void SetStatic<T>(string field, T value) { Invoke("set:" + field, new object[] { value }); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	/// <summary>The device's microphone: Start returns a clip that fills with what the host's part feeds it (none once refused).</summary>
	public static class Microphone
	{
		public static string[] devices => Host.Microphone.Refused ? new string[0] : new[] { "Built-in microphone" };
		public static bool IsRecording(string deviceName) { return Host.Microphone.Recording; }

		public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
		{
			Host.Microphone.PermissionAsked = true;
			if (Host.Microphone.Refused) return null;
			Host.Microphone.Recording = true;
			Host.Microphone.StartedAt = Time.realtimeSinceStartup;
			Host.Microphone.Frequency = frequency;
			var clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
			// A tone while the microphone hears a recording, silence otherwise.
			clip.Source = i => string.IsNullOrEmpty(Host.Microphone.Hearing) ? 0f : 0.25f * (float)Math.Sin(2 * Math.PI * 440 * (i + 0.5) / frequency);
			return Host.Microphone.Clip = clip;
		}

		public static void End(string deviceName) { Host.Microphone.Recording = false; }

		public static int GetPosition(string deviceName)
		{
			var m = Host.Microphone;
			if (!m.Recording) return 0;
			return (int)((Time.realtimeSinceStartup - m.StartedAt) * m.Frequency) % Math.Max(1, m.Clip.samples);
		}
	}

	/// <summary>The microphone's state and what it hears, as the host's part sets it.</summary>
	public sealed class MicrophoneState
	{
		/// <summary>Whether the device has asked the player for the microphone (on the first Start).</summary>
		public bool PermissionAsked;
		/// <summary>Whether the player refused the permission: the device offers no microphone and Start gives no clip.</summary>
		public bool Refused;
		public bool Recording;
		public float StartedAt;
		public int Frequency;
		public AudioClip Clip;
		/// <summary>What the microphone is hearing now: the host's part feeds it a recording tagged with the audio it
		/// holds, as the audio recognition service knows it (e.g. "ep-102"; several joined by ','); null or "": silence.</summary>
		public string Hearing;
	}
}
