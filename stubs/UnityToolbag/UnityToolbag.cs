// Stand-in for UnityToolbag's Dispatcher (actions queued from any thread run on the frame loop, in the
// Dispatcher's Update) and its SortingLayer inspector attribute.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityToolbag
{
	public class Dispatcher : MonoBehaviour
	{
		private static readonly Queue<Action> Queued = new Queue<Action>();

		public static void Invoke(Action action)
		{
			lock (Queued) Queued.Enqueue(action);
		}

		internal static void Clear()
		{
			lock (Queued) Queued.Clear();
		}

		private void Update()
		{
			while (true)
			{
				Action next;
				lock (Queued)
				{
					if (Queued.Count == 0) return;
					next = Queued.Dequeue();
				}
				next();
			}
		}
	}

	public class SortingLayerAttribute : PropertyAttribute { }
}
