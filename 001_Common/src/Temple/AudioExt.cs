using System.Collections;
using UnityEngine;

namespace Temple
{
	public static class AudioExt
	{
		/// <summary>
		/// Coroutine that moves the source's volume from its current value to targetVolume over
		/// duration seconds of real time, so a crossfade also completes while the game's time is
		/// scaled. It only changes the volume: a source faded to 0 keeps playing.
		/// </summary>
		public static IEnumerator FadeVolume(float targetVolume, float duration, AudioSource source)
		{
			float startVolume = source.volume;
			float timer = 0f;

			while (timer < duration)
			{
				source.volume = Mathf.Lerp(startVolume, targetVolume, timer / duration);
				yield return null;
				timer += Time.unscaledDeltaTime;
			}

			source.volume = targetVolume;
		}
	}
}
