// Stand-in for Unity's audio: an AudioSource plays its clip for the clip's length (real time), and the host keeps
// the sounds played over it (PlayOneShot); nothing is heard.
using UnityEngine.Audio;

namespace UnityEngine
{
	/// <summary>Sound data. A clip from Resources is a blank placeholder one second long.</summary>
	public sealed class AudioClip : Object, IPlaceholderAsset
	{
		public float length { get; private set; } = 1f;
		public int frequency { get; private set; } = 44100;
		public int channels { get; private set; } = 1;
		public int samples => (int)(length * frequency);
		public bool preloadAudioData { get; set; } = true;
		public AudioDataLoadState loadState { get; private set; } = AudioDataLoadState.Loaded;

		public bool LoadAudioData()
		{
			loadState = AudioDataLoadState.Loaded;
			return true;
		}

		public bool UnloadAudioData()
		{
			loadState = AudioDataLoadState.Unloaded;
			return true;
		}

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency, channels = channels, frequency = frequency };
		}

		/// <summary>Where the samples come from (the microphone's clip: what it hears); null: silence.</summary>
		internal System.Func<int, float> Source;

		/// <summary>Copies the samples from the offset on, wrapping at the clip's end.</summary>
		public bool GetData(float[] data, int offsetSamples)
		{
			for (int i = 0; i < data.Length; i++) data[i] = Source == null ? 0f : Source((offsetSamples + i) % samples);
			return true;
		}
	}

	public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }

	public sealed class AudioSource : Behaviour
	{
		private float _startedAt = float.NegativeInfinity;
		private float _pausedAt = -1f;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float spatialBlend { get; set; }
		public int priority { get; set; } = 128;
		public AudioMixerGroup outputAudioMixerGroup { get; set; }

		public bool isPlaying => clip != null && _pausedAt < 0f && (loop ? _startedAt > float.NegativeInfinity : Now - _startedAt < clip.length);
		public float time => clip == null || _startedAt == float.NegativeInfinity ? 0f : ((_pausedAt >= 0f ? _pausedAt : Now) - _startedAt) % clip.length;

		private static float Now => Time.realtimeSinceStartup;

		public void Play()
		{
			_startedAt = Now;
			_pausedAt = -1f;
		}

		public void PlayDelayed(float delay)
		{
			_startedAt = Now + delay;
			_pausedAt = -1f;
		}

		public void Stop()
		{
			_startedAt = float.NegativeInfinity;
			_pausedAt = -1f;
		}

		public void Pause()
		{
			if (isPlaying) _pausedAt = Now;
		}

		public void UnPause()
		{
			if (_pausedAt < 0f) return;
			_startedAt += Now - _pausedAt;
			_pausedAt = -1f;
		}

		public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f) { Host.OneShots.Add((this, oneShot)); }
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
}

namespace UnityEngine.Audio
{
	/// <summary>A mixer asset: its exposed parameters are kept.</summary>
	public class AudioMixer : Object
	{
		private readonly System.Collections.Generic.Dictionary<string, float> _values = new System.Collections.Generic.Dictionary<string, float>();

		public bool SetFloat(string name, float value)
		{
			_values[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value) { return _values.TryGetValue(name, out value); }
		public bool ClearFloat(string name) { return _values.Remove(name); }
	}

	/// <summary>A group of a mixer asset; a group loaded from Resources is a blank placeholder with a mixer of its own.</summary>
	public class AudioMixerGroup : Object, IPlaceholderAsset
	{
		private AudioMixer _audioMixer;

		public AudioMixer audioMixer
		{
			get { return _audioMixer ?? (_audioMixer = new AudioMixer { name = name + " Mixer" }); }
			set { _audioMixer = value; }
		}
	}

	public class AudioMixerSnapshot : Object
	{
		public AudioMixer audioMixer { get; set; }
		public void TransitionTo(float timeToReach) { }
	}
}
