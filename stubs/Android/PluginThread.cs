// Stand-in for the threads of Android plug-ins: work a plug-in stand-in leaves for later (an answer from a server,
// the end of a video) runs on a later frame, once the given seconds of real time have passed. The work runs in the
// frame loop, on an object kept across scene loads; Host.Reset drops work not yet run.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Android
{
	public static class PluginThread
	{
		private static PluginThreadLoop _loop;

		/// <summary>Runs the work on a frame after this one, once `seconds` (realtimeSinceStartup) have passed.</summary>
		public static void RunLater(float seconds, Action work)
		{
			if (_loop == null)
			{
				var go = new GameObject("Android plug-in thread");
				Object.DontDestroyOnLoad(go);
				_loop = go.AddComponent<PluginThreadLoop>();
			}
			_loop.Add(Time.realtimeSinceStartup + seconds, Time.frameCount, work);
		}
	}

	internal sealed class PluginThreadLoop : MonoBehaviour
	{
		private sealed class Work
		{
			public float Due;
			public int Frame;
			public Action Run;
		}

		private readonly List<Work> _queue = new List<Work>();

		internal void Add(float due, int frame, Action run)
		{
			_queue.Add(new Work { Due = due, Frame = frame, Run = run });
		}

		private void Update()
		{
			var due = _queue.Where(w => w.Frame < Time.frameCount && w.Due <= Time.realtimeSinceStartup)
				.OrderBy(w => w.Due).ToList();
			foreach (var work in due)
			{
				_queue.Remove(work);
				try
				{
					work.Run();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}
	}
}
