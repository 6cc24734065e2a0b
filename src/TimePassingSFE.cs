/*
 * Plays a time-passing sound, which defaults to "MX_TimePassing" unless a name with content is
 * given. The playlist volume dips to 0.4 while it plays and is restored to 1 when it stops.
 */
using System.Collections;
using DarkTonic.MasterAudio;
using Defiance;
using UnityEngine;

namespace Archmage
{
	public class TimePassingSFE:ScreenFadeEffect
	{
		string passTime = "MX_TimePassing";

		public TimePassingSFE(string sfx = null)
		{
			if (sfx.IsContent())
			{
				passTime = sfx;
			}
		}
		protected override void Start()
		{
			MasterAudio.PlaySoundAndForget(passTime);
			Game.Instance.screenFadeManager.FadeCoroutine(FadeOutPlaylistMasterVolume);
		}

		protected override void Stop()
		{
			MasterAudio.FadeOutAllOfSound(passTime, 0.5f);
			Game.Instance.screenFadeManager.FadeCoroutine(FadeInPlaylistMasterVolume);
		}


		IEnumerator FadeInPlaylistMasterVolume()
		{
			yield return FadePlaylistMasterVolume(1,1.5f);
		}
		
		IEnumerator FadeOutPlaylistMasterVolume()
		{
			yield return FadePlaylistMasterVolume(0.4f, 1.5f);
		}
		IEnumerator FadePlaylistMasterVolume(float targetVolume, float fadeTime)
		{
			float originalVolume = MasterAudio.PlaylistMasterVolume;
			// Steps every 0.1 s of real time. For 1.5 s that is about fifteen steps, and the first
			// writes the original volume since its progress is 0; afterwards the volume is set
			// exactly to the target.
			for (float timeLeft = fadeTime; timeLeft > 0; timeLeft -= 0.1f)
			{
				MasterAudio.PlaylistMasterVolume = Mathf.SmoothStep(originalVolume,targetVolume,1 - (timeLeft / fadeTime));
				yield return new WaitForSecondsRealtime(0.1f);
			}

			MasterAudio.PlaylistMasterVolume = targetVolume;
		}
	}
}
