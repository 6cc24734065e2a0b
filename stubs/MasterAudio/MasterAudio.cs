// Stand-in for Master Audio (DarkTonic.MasterAudio). There is no sound: a played sound is a silent variation that
// finishes on the next frame (raising SoundFinished), or when stopped. Volumes and the playlist state hold their values.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
	public class MasterAudio : MonoBehaviour
	{
		private static PlaylistController playlistController;

		public static MasterAudio Instance { get; private set; }

		public static float MasterVolumeLevel { get; set; } = 1f;

		public static float PlaylistMasterVolume { get; set; } = 1f;

		// The scene's playlist controller; headless there is one, created on first use.
		public static PlaylistController OnlyPlaylistController => playlistController ??= new PlaylistController();

		private void Awake()
		{
			Instance = this;
		}

		private void OnDestroy()
		{
			if (Instance == this) Instance = null;
		}

		/// <summary>
		/// In this stub every sound name is reported as played, with volume, pitch, delay and
		/// scheduling ignored; Master Audio plays the group's clip.
		/// </summary>
		public static PlaySoundResult PlaySound(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f,
			string variationName = null, double? timeToSchedulePlay = null, bool isChaining = false, bool isSingleSubscribedPlay = false) =>
			new PlaySoundResult { SoundPlayed = true, ActingVariation = SoundGroupVariation.PlaySilently() };

		public static PlaySoundResult PlaySound3DAtVector3(string sType, Vector3 sourcePosition, float volumePercentage = 1f, float? pitch = null) =>
			PlaySound(sType, volumePercentage, pitch);

		public static bool PlaySoundAndForget(string sType, float volumePercentage = 1f, float? pitch = null) => true;

		public static bool PlaySound3DAtVector3AndForget(string sType, Vector3 sourcePosition, float volumePercentage = 1f, float? pitch = null) => true;

		// A silent sound is over by the next frame, so no group is ever found playing.
		public static bool IsSoundGroupPlaying(string sType) => false;

		/// <summary>
		/// Empty in this stub, where no sound is ever audible to fade.
		/// </summary>
		public static void FadeOutAllOfSound(string sType, float fadeTime) { }

		public static void StopBus(string busName) { }

		public static void StopMixer() { }

		public static void StartPlaylist(string playlistName) => OnlyPlaylistController.ChangePlaylist(playlistName, true);

		public static void ChangePlaylistByName(string playlistName, bool playFirstClip = true) => OnlyPlaylistController.ChangePlaylist(playlistName, playFirstClip);

		public static void StopAllPlaylists() => OnlyPlaylistController.PlaylistState = PlaylistController.PlaylistStates.Stopped;

		public static void FadePlaylistToVolume(float targetVolume, float fadeTime) => OnlyPlaylistController.FadeToVolume(targetVolume, fadeTime);
	}

	public class PlaySoundResult
	{
		public bool SoundPlayed { get; set; }

		public bool SoundScheduled { get; set; }

		public SoundGroupVariation ActingVariation { get; set; }
	}

	public class SoundGroupVariation : MonoBehaviour
	{
		public delegate void SoundFinishedEventHandler();

		private bool playing;

		public event SoundFinishedEventHandler SoundFinished;

		// A variation outside any scene object, like the sounds themselves.
		internal static SoundGroupVariation PlaySilently()
		{
			var variation = new SoundGroupVariation { playing = true };
			(EngineHost.MainThreadContext ?? System.Threading.SynchronizationContext.Current)?.Post(_ => variation.Stop(), null);
			return variation;
		}

		public void FadeToVolume(float newVolume, float fadeTime) { }

		public void FadeOutNow(float fadeTime) => Stop();

		public void Stop()
		{
			if (!playing) return;
			playing = false;
			SoundFinished?.Invoke();
		}
	}

	public class MasterAudioGroup : MonoBehaviour
	{
		public int ActiveVoices => 0;
	}

	public class PlaylistController : MonoBehaviour
	{
		public enum PlaylistStates { Stopped, Playing, Paused }

		public string PlaylistName { get; private set; }

		public PlaylistStates PlaylistState { get; internal set; } = PlaylistStates.Stopped;

		public float PlaylistVolume { get; set; } = 1f;

		/// <summary>
		/// Sets the volume at once and ignores fadeTime; Master Audio fades it over that many
		/// seconds.
		/// </summary>
		public void FadeToVolume(float targetVolume, float fadeTime) => PlaylistVolume = targetVolume;

		public void PlayARandomSong() => PlaylistState = PlaylistStates.Playing;

		internal void ChangePlaylist(string playlistName, bool playFirstClip)
		{
			PlaylistName = playlistName;
			if (playFirstClip) PlaylistState = PlaylistStates.Playing;
		}
	}
}
