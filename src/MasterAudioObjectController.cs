/*
 * Static front end to MasterAudio: the scene instance stores itself in a static field on Awake,
 * and the static methods read its inspector settings, so PlaySound and SetReverbSize need Awake to
 * have run. Sounds are found by name in a list of trigger-to-prefab pairs, music calls go to the
 * single playlist controller with one static snapshot for restoring it, and context-menu methods
 * check the trigger list in the editor.
 */
using DarkTonic.MasterAudio;
using System;
using System.Collections.Generic;
using QFSW.QC;
using UnityEngine;
using System.Linq;
using static Defiance.DLogger;
using Defiance;

namespace Archmage
{
  // This class acts as a proxy controller for MasterAudio. We can
  // set our reverb size.
  [CommandPrefix("MasterAudio.")]
  public class MasterAudioObjectController : MonoBehaviour
  {
    /// <summary>
    /// Reverb size thresholds read by SetReverbSize; both bounds are inclusive.
    /// </summary>
    public int smallRoomSize = 320;
    public int largeRoomSize = 1000;
    /// <summary>
    /// PlaySound scales every position by this factor before spawning.
    /// </summary>
    public float distanceMultiple = 3.0f;
    public AudioReverbZone small;
    public AudioReverbZone medium;
    public AudioReverbZone large;

    public List<TriggerObject> audioTriggerObjects;
    /// <summary>
    /// Set in Awake; a later Awake replaces it.
    /// </summary>
    static MasterAudioObjectController me;

    void Awake()
    {
      me = this;
    }

    public static TriggerObject GetTriggerObject(string trigger)
    {
      string triggerReal = trigger;
      // "TakeDamage" is remapped to a gender-specific trigger before the lookup.
      if (trigger == "TakeDamage")
      {
        triggerReal = Game.Instance.player.IsMale ? "DamageMale" : "DamageFemale";
      }

      if (me == null)
      {
        return null;
      }

      if (me.audioTriggerObjects == null)
      {
        return null;
      }

      // Only the first entry with a matching name is returned, so among duplicates list order
      // decides; no match gives null.
      var query = me.audioTriggerObjects.Where(t => t.trigger == triggerReal);
      if (query == null)
      {
        return null;
      }
      return query.FirstOrDefault();
    }

    public static void PlayMusic(string playlistName)
    {
      PlaylistController pc = MasterAudio.OnlyPlaylistController;

      // Asking for the playlist that is already playing does nothing, so repeated calls do not
      // restart it.
      if (pc.PlaylistState != PlaylistController.PlaylistStates.Stopped &&
          pc.PlaylistState != PlaylistController.PlaylistStates.Paused &&
          pc.PlaylistName == playlistName)
      {
        return;
      }

      MasterAudio.ChangePlaylistByName(playlistName, true);
      pc.PlayARandomSong();
    }

    public static void StopMusic()
    {
      MasterAudio.StopAllPlaylists();
    }

    // Fade music between 0f-1f volume
    public static void FadeMusic(float volume, float time)
    {
      MasterAudio.FadePlaylistToVolume(volume, time);
    }

    /// <summary>
    /// One snapshot shared by all callers; each TakePlaylistSnapshot overwrites the last.
    /// </summary>
    private static class PlaylistStateSnapshot
    {
      public static string playlistName;
      public static float playlistVolume;
      public static PlaylistController.PlaylistStates playlistState;
    }

    public static void TakePlaylistSnapshot()
    {
      PlaylistController pc = MasterAudio.OnlyPlaylistController;
      PlaylistStateSnapshot.playlistName = pc.PlaylistName;
      PlaylistStateSnapshot.playlistVolume = pc.PlaylistVolume;
      PlaylistStateSnapshot.playlistState = pc.PlaylistState;
    }

    public static void PlayMusicFromSnapshot()
    {
      // Restores only if the playlist was playing when the snapshot was taken; a stopped or paused
      // one stays silent.
      if (PlaylistStateSnapshot.playlistState.IsOneOf(new PlaylistController.PlaylistStates[] {
      PlaylistController.PlaylistStates.Stopped,
      PlaylistController.PlaylistStates.Paused
      }))
      {
        return;
      }
      // PlayMusic leaves the playlist alone if it is still playing; the volume is then faded back
      // to the saved level over half a second.
      MasterAudioObjectController.PlayMusic(PlaylistStateSnapshot.playlistName);
      MasterAudio.OnlyPlaylistController.FadeToVolume(PlaylistStateSnapshot.playlistVolume, 0.5f);
    }

    private const string PRIMARY_MUSIC_PLAYLIST = "PlaylistControllerBackgroundMusic";

    public static Vector3 GetVector(Vector3 position = default(Vector3))
    {
      position *= 2.0f;
      return position;
    }

    public static void PlaySound(string trigger, Vector3 position = default(Vector3))
    {
      TriggerObject triggerObj = GetTriggerObject(trigger);
      if (triggerObj == null || triggerObj.prefab == null)
      {
        PluginDebugLog(
            $"🔊 <b>MasterAudio prefab for trigger not found:</b> {trigger}",
            ProcessTag.SOUND,
            severity: ErrorSeverity.ERROR,
            shouldAlsoLog: false
        );
        return;
      }

      // With the default factor 3, a position of (1, 0, 2) spawns at (3, 0, 6).
      position *= me.distanceMultiple;
      GameObject obj = SceneLoader.Instance.Instantiate(triggerObj.prefab, position, Quaternion.identity);
      obj.SetActive(true);
      AA_DelayedDisable audio = obj.GetComponent<AA_DelayedDisable>();
      // The coroutine runs on the spawned object's own component, and after disableDelay the
      // object is deactivated, not destroyed.
      if (audio != null)
      {
        // auto disable after the amount of time specified in audio's delay prop.
        audio.StartCoroutine(audio.DoAfter(audio.disableDelay, () => { obj.SetActive(false); }));
      }
      else
      {
        // if the disable time isn't given, destroy.
        GameObject.Destroy(obj);
      }
    }

    public static void PlaySoundDirect(string trigger, Vector3 position = default(Vector3), float? pitch = null)
    {
      // Bypasses the trigger list: the name goes straight to MasterAudio as a sound name, at
      // volume 1 with the optional pitch.
      MasterAudio.PlaySound3DAtVector3AndForget(trigger, position, 1f, pitch);
    }

    public static void StopSound(string trigger)
    {
    }

    public static void StopAll()
    {
    }

    public static void SetReverbSize(int roomsize)
    {
      // All three zones are switched off first so exactly one ends up active.
      me.small.gameObject.SetActive(false);
      me.medium.gameObject.SetActive(false);
      me.large.gameObject.SetActive(false);

      // With the defaults, 320 or less picks small, 1000 or more picks large, and 321 to 999 picks
      // medium.
      if (roomsize <= me.smallRoomSize)
      {
        me.small.gameObject.SetActive(true);
        return;
      }

      if (roomsize >= me.largeRoomSize)
      {
        me.large.gameObject.SetActive(true);
        return;
      }

      me.medium.gameObject.SetActive(true);
    }

    [ContextMenu("Audio Triggers/Alphabetize")]
    public void AudioTriggersAlphabetize()
    {
      // Sorting also changes which duplicate GetTriggerObject finds first.
      this.audioTriggerObjects.Sort((a, b) => a.trigger.CompareTo(b.trigger));
      DLogger.Log($"<color=green><b>Audio Triggers alphabetized!</b></color>", new ProcessTag[] { ProcessTag.SOUND });
    }

    [ContextMenu("Audio Triggers/Validate")]
    public void AudioTriggersValidate()
    {
      var errors = 0;

      foreach (var triggerObject in this.audioTriggerObjects)
      {
        if (triggerObject.prefab == null)
        {
          DLogger.Error(348, $"<color=red>The trigger <b>{triggerObject.trigger}</b> does not have a prefab!</color>", ErrorSeverity.CRITICAL, new ProcessTag[] { ProcessTag.SOUND });
          errors++;
        }

        // The count includes this entry, so a name used twice logs two errors, one per entry, each
        // reporting 2.
        var matchingTriggers = this.audioTriggerObjects.Where(x => triggerObject.trigger == x.trigger).Count();

        if (matchingTriggers > 1)
        {
          DLogger.Error(349, $"<color=red>The trigger name <b>{triggerObject.trigger}</b> is used <b>{matchingTriggers}</b> times!</color>", ErrorSeverity.CRITICAL, new ProcessTag[] { ProcessTag.SOUND });
          errors++;
        }
      }

      if (errors == 0)
      {
        DLogger.Log("<color=green>Audio Triggers validated with no errors!</color>", new ProcessTag[] { ProcessTag.SOUND });
      }
    }

    [ContextMenu("Audio Triggers/Check for Unused Prefabs")]
    public void AudioTriggersCheckForUnusedPrefabs()
    {
      var errors = 0;
      // Application.dataPath is the Assets folder, so this scans Assets/Resources/Audio/Prefabs
      // and all its subfolders.
      var files = System.IO.Directory.GetFiles($"{Application.dataPath}/Resources/Audio/Prefabs", "*.prefab", System.IO.SearchOption.AllDirectories);
      foreach (var filePath in files)
      {
        // Removes the directory part and the extension: ".../Prefabs/Steps/Snow.prefab" becomes
        // "Snow", which is compared against prefab names.
        var fileName = System.Text.RegularExpressions.Regex.Replace(filePath, ".+[/\\\\]|\\.prefab", "");
        var matchingNames = this.audioTriggerObjects.Where(x => x.prefab != null && x.prefab.name == fileName).Count();
        if (matchingNames == 0)
        {
          errors++;
          DLogger.Error(350, $"<color=red>Unused Audio Trigger Prefab: <b>{fileName}</b></color>", ErrorSeverity.CRITICAL, new ProcessTag[] { ProcessTag.SOUND });
        }
      }

      if (errors == 0)
      {
        DLogger.Log($"<color=green><b>No unused prefabs found</b> in Assets/Resources/Audio/Prefabs</color>", new ProcessTag[] { ProcessTag.SOUND });
      }
    }

    // This one can be used if there's custom audio jobs that we want to add that are derived from normal prefabs (for example, a different verion of an existing trigger that we want to map to a new name), but we can't add custom prefabs in the prefab editor.
    // To use this, just want to go and edit the code 
    [ContextMenu("Audio Triggers/(In Code) Add Custom Items")]
    public void AddCustomItems()
    {
      Debug.Log("This function isn't currently set up to add anything. Go to MasterAudioObjectController.cs to manually adjust what you want added programattically, and then try using this button again.");
    }
  }

  /// <summary>
  /// Serializable so Unity can show and save the list entries in the inspector.
  /// </summary>
  [Serializable]
  public class TriggerObject
  {
    public string trigger;
    public GameObject prefab;
  }
}
