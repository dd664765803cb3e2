// Stand-in for the ACRCloud SDK's recorder, which cannot be had here: it records the device's microphone (Unity's
// Microphone stand-in) while the game pumps it with Update, keeps the level of the latest samples, and notes what
// the audio recorded holds (what the host's part feeds the microphone, Host.Microphone.Hearing) for the worker.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ACRCloud
{
	public sealed class ACRCloudRecorder
	{
		private const int Frequency = 8000;
		private const int BufferSeconds = 10;

		private static ACRCloudRecorder _instance;

		private readonly object _lock = new object();
		private readonly List<string> _heard = new List<string>();
		private AudioClip _clip;
		private int _position;
		private float _seconds;
		private float _volume;

		public static ACRCloudRecorder getInstance()
		{
			return _instance ?? (_instance = new ACRCloudRecorder());
		}

		/// <summary>False when the device has no microphone.</summary>
		public bool init(GameObject owner)
		{
			return Microphone.devices.Length > 0;
		}

		/// <summary>Starts a new recording from the default microphone.</summary>
		public bool StartRecord()
		{
			lock (_lock)
			{
				_heard.Clear();
				_seconds = 0f;
				_volume = 0f;
			}
			_position = 0;
			_clip = Microphone.Start(null, true, BufferSeconds, Frequency);
			return _clip != null;
		}

		public void StopRecord()
		{
			if (_clip == null) return;
			_clip = null;
			Microphone.End(null);
		}

		/// <summary>Reads the samples the microphone recorded since the last call.</summary>
		public void Update()
		{
			if (_clip == null || !Microphone.IsRecording(null)) return;
			int position = Microphone.GetPosition(null);
			int count = (position - _position + _clip.samples) % _clip.samples;
			if (count == 0) return;
			var samples = new float[count];
			_clip.GetData(samples, _position);
			_position = position;
			float peak = samples.Max(Math.Abs);
			lock (_lock)
			{
				_volume = peak;
				_seconds += (float)count / Frequency;
				if (peak > 0f)
				{
					foreach (var audio in Host.Microphone.Hearing.Split(',').Select(a => a.Trim()))
						if (!_heard.Contains(audio)) _heard.Add(audio);
				}
			}
		}

		/// <summary>The peak level of the latest samples, 0 to 1.</summary>
		public float getVolume()
		{
			lock (_lock) return _volume;
		}

		/// <summary>For the worker: once the recording holds at least the seconds given, what they hold (empty:
		/// silence), and the recording goes on from there; null while it is shorter.</summary>
		internal string[] TakeRecording(float seconds)
		{
			lock (_lock)
			{
				if (_seconds < seconds) return null;
				var heard = _heard.ToArray();
				_heard.Clear();
				_seconds = 0f;
				return heard;
			}
		}
	}
}
