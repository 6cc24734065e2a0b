/*
 * A MonoBehaviour that turns Messenger game events into MasterAudio playback and manages
 * long-running sounds: location ambience and its overlays, night crickets, combat ambience and
 * town map music. Each long-running sound lives in a FadableAudioData field or list so it can be
 * faded out later. Static members reach the component through the instance stored in Awake.
 * Blocking sounds are tracked by name so callers can await or cancel them. Enabling subscribes the
 * handlers; disabling unsubscribes them, stops every long sound at once and cancels blocking
 * sounds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DarkTonic.MasterAudio;
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class SoundManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake. The cancellable-sound members return early or complete at once while it is
        /// null.
        /// </summary>
        private static SoundManager instance;
        private GameObject MusicObject;
        /// <summary>
        /// Ambience for the current location. It is replaced only when the location's audio ID
        /// changes, and it is null when nothing is playing or starting playback failed.
        /// </summary>
        private FadableAudioData primarySoundAmbience = null;
        private FadableAudioData combatAmbience = null;
        private const float DefaultAmbienceFadeOutTime = 0.25f;
        private const float CricketsFadeInTime = 2.0f;
        private const float CricketsFadeOutTime = 0.5f;
        /// <summary>
        /// Night ambience, present only while outside at night. It fades in over CricketsFadeInTime
        /// and out over CricketsFadeOutTime.
        /// </summary>
        private FadableAudioData cricketsSound = null;
        /// <summary>
        /// Town map music whose volume follows the current TownVicinity. It is null whenever the
        /// vicinity maps to zero volume.
        /// </summary>
        private FadableAudioData townMapMusic = null;
        private SoundMovement defaultMovementSound = new SoundMovement();
        #region town map music constants

        [Design] string townMapMusicSoundGroup = "MX_TownMapMusic";
        /// <summary>
        /// Target volumes per vicinity, read by TownVicinityChanged. The transition time is used
        /// for both fading in and fading out.
        /// </summary>
        [Design] float townMapMusicFullVolume = 1.0f;
        [Design] float townMapMusicMidVolume = 0.5f;
        [Design] float townMapMusicQuietVolume = 0.25f;
        [Design] float townMapMusicTransitionTime = 0.5f;
        #endregion
        /// <summary>
        /// Overlays layered on the primary ambience. Each entry's audioID is compared with the next
        /// location's overlay IDs, so overlays the two locations share keep playing without a
        /// restart.
        /// </summary>
        List<FadableAudioData> currentSoundOverlays = new List<FadableAudioData>();
        #region init/deinit

        private void Awake()
        {
            instance = this;
        }

        private void OnEnable()
        {
            // Each subscription here is matched by a RemoveListener in OnDisable with the same
            // event, delegate and generic types, so the handler is detached again when the
            // component is disabled.
            Messenger<float>.AddListener(Events.PassHours, UpdateTimeDependantSounds);
            Messenger<int>.AddListener(Events.OnPlayerRemoveGold, PlayGoldSound);
            // Earning gold uses the two-argument overload, which stays silent unless its flag is
            // set. Removing gold always plays coins.
            Messenger<int, bool>.AddListener(Events.OnPlayerEarnGold, PlayGoldSound);
            Messenger.AddListener(Events.UpgradeTower, PlayHammeringSound);
            Messenger.AddListener(Events.RoomBuilt, PlayHammeringSound);
            Messenger.AddListener(Events.PlayerActionDenied, PlayErrorSound);
            Messenger.AddListener(Events.MenuItemHoveredOver, PlayMenuHoverOverSound);
            Messenger.AddListener(Events.Click, PlayClickSound);
            Messenger.AddListener(Events.PlayerDodged, PlayDodgeSound);
            Messenger.AddListener(Events.OnMiscast, PlayMiscastSound);
            Messenger.AddListener(Events.ShieldExpired, PlayShieldDownSound);
            Messenger.AddListener(Events.ShieldRaised, PlayFireSpellShield);
            Messenger<string, Vector3>.AddListener(Events.PlaySoundAtPosition, PlayTriggerSoundPositional);
            Messenger.AddListener(Events.PlayNotice, PlayNoticeSound);
            Messenger<Vector3, float>.AddListener(Events.PlayDiceSound, PlayDiceSound);
            Messenger<SoundMovement>.AddListener(Events.OnPlayerMovement, PlayMovementSound);
            Messenger<Location>.AddListener(Events.PlayLocationAudio, PlayLocationAudio);
            Messenger.AddListener(Events.StopLocationAudio, StopAllLocationAudio);

            Messenger.AddListener(Events.PlayCombatOverlays, PlayCombatOverlays);
            Messenger.AddListener(Events.StopCombatOverlays, StopCombatOverlays);

            Messenger<string>.AddListener(Events.PlaySound, PlaySound);
            Messenger<string>.AddListener(Events.PlayTriggerSound, PlayTriggerSound);

            Messenger.AddListener(Events.UpdateMusic, ChoosePlayMusic);
            Messenger<TownVicinity>.AddListener(Events.TownVicinityChanged, TownVicinityChanged);
            
            Messenger.AddListener(Events.StopMusic, StopMusic);

            // Subscribed only if HUDController exists at enable time. UpdateTownMusic then
            // re-targets the town music on scene changes.
            if (HUDController.Instance != null) {
                HUDController.Instance.OnSceneChanged += UpdateTownMusic;
            }

            Messenger.AddListener(Events.GameOver, OnGameOver);
        }

        private void OnDisable()
        {
            Messenger<float>.RemoveListener(Events.PassHours, UpdateTimeDependantSounds);
            Messenger<int>.RemoveListener(Events.OnPlayerRemoveGold, PlayGoldSound);
            Messenger<int, bool>.RemoveListener(Events.OnPlayerEarnGold, PlayGoldSound);
            Messenger.RemoveListener(Events.UpgradeTower, PlayHammeringSound);
            Messenger.RemoveListener(Events.RoomBuilt, PlayHammeringSound);
            Messenger.RemoveListener(Events.PlayerActionDenied, PlayErrorSound);
            Messenger.RemoveListener(Events.MenuItemHoveredOver, PlayMenuHoverOverSound);
            Messenger.RemoveListener(Events.Click, PlayClickSound);
            Messenger.RemoveListener(Events.PlayerDodged, PlayDodgeSound);
            Messenger.RemoveListener(Events.OnMiscast, PlayMiscastSound);
            Messenger.RemoveListener(Events.ShieldExpired, PlayShieldDownSound);
            Messenger.RemoveListener(Events.ShieldRaised, PlayFireSpellShield);
            Messenger<string, Vector3>.RemoveListener(Events.PlaySoundAtPosition, PlayTriggerSoundPositional);
            Messenger.RemoveListener(Events.PlayNotice, PlayNoticeSound);
            Messenger<Vector3, float>.RemoveListener(Events.PlayDiceSound, PlayDiceSound);
            Messenger<SoundMovement>.RemoveListener(Events.OnPlayerMovement, PlayMovementSound);
            Messenger<Location>.RemoveListener(Events.PlayLocationAudio, PlayLocationAudio);
            Messenger.RemoveListener(Events.StopLocationAudio, StopAllLocationAudio);

            Messenger.RemoveListener(Events.PlayCombatOverlays, PlayCombatOverlays);
            Messenger.RemoveListener(Events.StopCombatOverlays, StopCombatOverlays);

            Messenger<string>.RemoveListener(Events.PlaySound, PlaySound);
            Messenger<string>.RemoveListener(Events.PlayTriggerSound, PlayTriggerSound);

            Messenger.RemoveListener(Events.UpdateMusic, ChoosePlayMusic);
            Messenger<TownVicinity>.RemoveListener(Events.TownVicinityChanged, TownVicinityChanged);
            Messenger.RemoveListener(Events.StopMusic, StopMusic);
            
            Messenger.RemoveListener(Events.GameOver, OnGameOver);

            // Stops long sounds immediately without fading, then cancels and forgets every tracked
            // blocking sound.
            StopAllAmbienceAndOverlays();

            CancelAllBlockingSounds();
        }
        #endregion
        #region Events

        private void PlayFireSpellShield()
        {
            PlayTriggerSound("MagicShieldRaise");
        }

        private void PlayShieldDownSound()
        {
            PlayTriggerSound("MagicShieldDown");
        }

        private void PlayMiscastSound()
        {
            PlayTriggerSound("Miscast");
        }

        private void PlayDodgeSound()
        {
            PlayTriggerSound("Miss");
        }

        private void PlayCalendarSound(float nothing)
        {
            PlayTriggerSound("TimePassing");
        }

        private void PlayDiceSound(Vector3 dicePosition, float volume)
        {
            // Louder hits play at a lower pitch. Volume 0.1 gives pitch 0.9; volume 0.5 or more
            // reaches the 0.8 floor. Volume is capped at 0.9, so an input of 1.2 plays at volume
            // 0.9 and pitch 0.8.
            var pitch = Mathf.Clamp(1f - volume, 0.8f, 1.0f);
            volume = Mathf.Clamp(volume, 0.0f, 0.9f);
            MasterAudio.PlaySound3DAtVector3AndForget("SFX_DiceHit", dicePosition, volume, pitch);
        }

        private void PlayMovementSound(SoundMovement soundMovement = null)
        {
            // Falls back to a default SoundMovement when the event passes null.
            if(soundMovement == null)
            {
                soundMovement = defaultMovementSound;
            }
            PlayTriggerSound(soundMovement.GetSoundTrigger());
        }

        private void PlayClickSound()
        {
            PlayTriggerSound("ClickAHard");
        }

        private void PlayHammeringSound()
        {
            PlayTriggerSound("Hammering");
        }

        private void PlayGoldSound(int nothing)
        {
            PlayTriggerSound("Coins");
        }

        private void PlayGoldSound(int nothing, bool playFanfare)
        {
            // Earning gold without fanfare plays nothing.
            if (!playFanfare) { return; };
            PlayGoldSound(nothing);
        }

        private void PlayErrorSound()
        {
            PlayTriggerSound("Error");
            PlayTriggerSound("Sigh");
        }

        private void PlayMenuHoverOverSound()
        {
            PlayTriggerSound("ClickBSoft");
        }

        private void PlayNoticeSound()
        {
            PlayTriggerSound("RelationshipGood");
        }

        public void PlayTriggerSound(string soundName)
        {
            // Routed through MasterAudioObjectController, while PlaySound below calls MasterAudio
            // directly with the group name.
            MasterAudioObjectController.PlaySound(soundName);
        }

        public void PlaySound(string soundName)
        {
            MasterAudio.PlaySound(soundName);
        }

        public void PlayTriggerSoundPositional(string soundName, Vector3 position)
        {
            MasterAudioObjectController.PlaySound(soundName, position);
        }

        #endregion


        #region Cancellable Blocking Sounds

        public static Dictionary<string, AudioClip> clips = new Dictionary<string, UnityEngine.AudioClip>();
        /// <summary>
        /// Blocking sounds keyed by sound name, with at most one awaiter per name. Playing the same
        /// name again cancels and replaces the earlier awaiter.
        /// </summary>
        private readonly Dictionary<string, SoundAwaiter> cancellableSoundClips = new Dictionary<string, SoundAwaiter>();

        public static bool IsPlayingCancellableSounds => instance != null && instance.cancellableSoundClips.Count > 0;

        /// <summary>
        /// Plays the sound at a world position and returns an already completed task when there is
        /// no instance or MasterAudio returns null. Any awaiter tracked under the same name is
        /// cancelled, whether or not the new call blocks. Only blocking calls register an awaiter,
        /// and they return a task that ends when that sound finishes.
        /// </summary>
        public static Task PlayCancellableSound(string soundName, Vector3 position, bool isBlocking)
        {
            if (instance == null) return Task.CompletedTask;
            var sound = MasterAudio.PlaySound3DAtVector3(soundName, position);
            if (sound == null) return Task.CompletedTask;
            if (instance.cancellableSoundClips.ContainsKey(soundName))
            {
                instance.cancellableSoundClips[soundName].Cancel();
                instance.cancellableSoundClips.Remove(soundName);
            }

            Task task = Task.CompletedTask;
            if (isBlocking)
            {
                var soundAwaiter = new SoundAwaiter(sound);
                instance.cancellableSoundClips[soundName] = soundAwaiter;
                // The cleanup runs on the synchronization context captured at call time. It
                // removes the entry only if the entry is still this awaiter, so a newer sound of
                // the same name that replaced it stays tracked.
                task = soundAwaiter.Await().ContinueWith((_) =>
                    {
                        if (instance.cancellableSoundClips.TryGetValue(soundName, out SoundAwaiter current) && ReferenceEquals(current, soundAwaiter))
                        {
                            instance.cancellableSoundClips.Remove(soundName);
                        }
                    },
                    TaskScheduler.FromCurrentSynchronizationContext());
            }

            return task;
        }

        public static void CancelBlockingSound(string soundName)
        {
            if (instance == null) { return; }
            // Unknown names are ignored.
            if (!instance.cancellableSoundClips.TryGetValue(soundName, out SoundAwaiter soundClip)) return;
            soundClip.Cancel();
            instance.cancellableSoundClips.Remove(soundName);
        }

        public static void CancelAllBlockingSounds()
        {
            if (instance == null) { return; }
            foreach (var clip in instance.cancellableSoundClips.Values)
            {
                clip.Cancel();
            }
            instance.cancellableSoundClips.Clear();
        }

        #endregion

        #region Location Audio Control

        /// <summary>
        /// Static handler for the PlayLocationAudio event; forwards to the instance set in Awake.
        /// </summary>
        public static void PlayLocationAudio(Location location)
        {
            instance.PlayLocationAudioInternal(location);
        }

        /// <summary>
        /// Keeps the primary ambience if the new location uses the same audio ID; otherwise it
        /// fades the old one out and starts the new one. Overlays are diffed. For example, current
        /// [A, B] and wanted [B, C] fades A, keeps B and starts only C, leaving [B, C].
        /// </summary>
        public void PlayLocationAudioInternal(Location location)
        {
            string primaryLocationAudioID = location.GetLocationAudioID();
            if (primarySoundAmbience == null || !primarySoundAmbience.audioID.Equals(primaryLocationAudioID))
            {
                StopPrimaryLocationAudio();
                FadableAudioData newPrimarySoundAmbience = location.PlayLocationAudio(primaryLocationAudioID);
                // On failure primarySoundAmbience stays null, because StopPrimaryLocationAudio
                // already cleared it, so the next call retries.
                if (newPrimarySoundAmbience != null)
                {
                    primarySoundAmbience = newPrimarySoundAmbience;
                }
                else
                {
                    DLogger.Error(352, $"Could not play the location audio {primaryLocationAudioID}, due to too many Master Audio busses being used.", ErrorSeverity.Error, ProcessTag.Audio);
                }
            }

            List<string> overlaysToPlay = location.GetLocationAudioOverlayIDs();
            if (currentSoundOverlays.Count > 0)
            {
                StopCurrentLocationOverlays(overlaysToPlay);
            }

            List<string> currentSoundIds = currentSoundOverlays?.Select((overlay) => overlay.audioID).ToList() ?? new List<string>();
            // Walks backwards so RemoveAt does not shift entries still to be checked. This edits
            // the list returned by GetLocationAudioOverlayIDs in place.
            for (int i = overlaysToPlay.Count - 1; i >= 0; i--)
            {
                if (currentSoundIds.Contains(overlaysToPlay[i]))
                {
                    overlaysToPlay.RemoveAt(i);
                }
            }

            var newOverlaySounds = location.PlayLocationOverlayAudio(overlaysToPlay);
            currentSoundOverlays.AddRange(newOverlaySounds);
            // Passing zero hours only re-evaluates indoor/outdoor and day/night sounds for the new
            // location.
            UpdateTimeDependantSounds(0.0f, location);
        }

        private void StopPrimaryLocationAudio()
        {
            if (primarySoundAmbience != null && primarySoundAmbience.soundResult != null)
            {
                // A clone is faded so the field can be cleared at once and a new ambience assigned
                // while the old one is still fading.
                FadableAudioData toFadeOut = primarySoundAmbience.Clone();
                StartCoroutine(FadeOutCurrentAmbience(toFadeOut));
                primarySoundAmbience = null;
            }
        }

        public void StopAllLocationAudio()
        {
            StopPrimaryLocationAudio();
            if (currentSoundOverlays.Count > 0)
            {
                StopCurrentLocationOverlays(new List<string>());
            }
            // AwayFromTowns falls through to the zero-volume default, so this also fades out the
            // town map music.
            TownVicinityChanged(TownVicinity.AwayFromTowns);
        }

        public void PlayCombatOverlays()
        {
            // Only one combat ambience plays at a time; a call while one exists does nothing.
            if (combatAmbience != null) { return; }
            combatAmbience = new FadableAudioData("AMB_Combat", 0.5f, 0.5f);
            combatAmbience.soundResult = MasterAudio.PlaySound(combatAmbience.audioID);
        }

        public void StopCombatOverlays()
        {
            if (combatAmbience != null && combatAmbience.soundResult != null)
            {
                FadableAudioData toFadeOut = combatAmbience.Clone();
                StartCoroutine(FadeOutCurrentAmbience(toFadeOut));
                combatAmbience = null;
            }
        }

        /// <summary>
        /// Overlays whose IDs appear in overlaysToKeep stay in the list; the rest are faded and
        /// removed, iterating backwards so removal is index-stable. An empty list removes them all.
        /// </summary>
        private void StopCurrentLocationOverlays(List<string> overlaysToKeep) 
        {
            for (int i = currentSoundOverlays.Count - 1; i >= 0; i--)
            {
                if (!overlaysToKeep.Contains(currentSoundOverlays[i].audioID))
                {
                    StartCoroutine(FadeOutCurrentAmbience(currentSoundOverlays[i]));
                    currentSoundOverlays.RemoveAt(i);
                }
            }
        }

        private IEnumerator FadeOutCurrentAmbience(FadableAudioData data)
        {
            // Fades the variation to silence over the data's fadeOutTime, waits that long, then
            // stops it. The sound keeps playing through the fade even after its field has been
            // cleared.
            data.soundResult.ActingVariation.FadeToVolume(0.0f, data?.fadeOutTime ?? DefaultAmbienceFadeOutTime);
            yield return new WaitForSeconds(data?.fadeOutTime ?? DefaultAmbienceFadeOutTime);
            data.soundResult.ActingVariation.Stop();
        }

        /// <summary>
        /// Stops each long sound at once with no fade and clears its field.
        /// </summary>
        private void StopAllAmbienceAndOverlays()
        {
            if (primarySoundAmbience != null && primarySoundAmbience.soundResult != null)
            {
                primarySoundAmbience.soundResult.ActingVariation.Stop();
                primarySoundAmbience = null;
            }

            for (int i = currentSoundOverlays.Count - 1; i >= 0; i--)
            {
                currentSoundOverlays[i].soundResult.ActingVariation.Stop();
                currentSoundOverlays.RemoveAt(i);
            }

            if (cricketsSound != null && cricketsSound.soundResult != null)
            {
                cricketsSound.soundResult.ActingVariation.Stop();
                cricketsSound = null;
            }

            if(townMapMusic != null && townMapMusic.soundResult != null)
            {
                townMapMusic.soundResult.ActingVariation.Stop();
                townMapMusic = null;
            }

            if (combatAmbience != null && combatAmbience.soundResult != null)
            {
                combatAmbience.soundResult.ActingVariation.Stop();
                combatAmbience = null;
            }
        }

        #endregion
        #region Time depentdant sounds

        /// <summary>
        /// PassHours handler; evaluates the player's current location.
        /// </summary>
        private void UpdateTimeDependantSounds(float timepassed)
        {
            UpdateTimeDependantSounds(timepassed, Game.Instance.player.currentLocation);
        }

        /// <summary>
        /// Last daylight state seen while outside. It starts true, so a first outdoor update at
        /// night plays the night cue.
        /// </summary>
        private bool wasDaytime = true;

        private void UpdateTimeDependantSounds(float timepassed, Location location) 
        {
            bool isDayTime = Game.Instance.Now.IsSunUp();
            // Indoors the crickets fade out and wasDaytime is left unchanged. A sunrise or sunset
            // that happened indoors therefore plays its cue on the next outdoor update.
            if (!location.isOutside)
            {
                if (cricketsSound != null)
                {
                    FadableAudioData fadeOutData = cricketsSound.Clone();
                    StartCoroutine(FadeOutCurrentAmbience(fadeOutData));
                    cricketsSound = null;
                }
                return;
            }

            // Crickets start on any outdoor night update where none are playing, not only at
            // sunset, for example when stepping outside at night.
            if (!isDayTime && cricketsSound == null)
            {
                cricketsSound = new FadableAudioData("AMB_Night", CricketsFadeInTime, CricketsFadeOutTime);
                cricketsSound.soundResult = MasterAudio.PlaySound(cricketsSound.audioID, CricketsFadeInTime);
            }

            if (isDayTime && !wasDaytime)
            {
                MasterAudio.PlaySoundAndForget("UI_DayNight_DayBegin");
                if (cricketsSound != null)
                {
                    FadableAudioData fadeOutData = cricketsSound.Clone();
                    StartCoroutine(FadeOutCurrentAmbience(fadeOutData));
                    cricketsSound = null;
                }
            }
            else if(!isDayTime && wasDaytime)
            {
                MasterAudio.PlaySoundAndForget("UI_DayNight_NightBegin");
            }
            wasDaytime = isDayTime;
        }
        #endregion

        /// <summary>
        /// Picks music from the scene setup. In the player's tower it only fades the town map music
        /// and leaves other music alone; scenes not listed stop the music.
        /// </summary>
        private void ChoosePlayMusic()
        {
            SceneSetup sceneSetup = Game.Instance.sceneSetup;

            if (sceneSetup == SceneSetup.InsideBattle)
            {
                MasterAudioObjectController.PlayMusic("Combat");
            } 
            else if (sceneSetup == SceneSetup.InsideDungeon)
            {
                MasterAudioObjectController.PlayMusic("Dungeon");
            }
            else if (sceneSetup == SceneSetup.PlayerMageTower)
            {
                TownVicinityChanged(TownVicinity.AwayFromTowns);
            }
            else
            {
                MasterAudioObjectController.StopMusic();
            }
        }

        private void StopMusic()
        {
            MasterAudioObjectController.StopMusic();
        }

        private void TownVicinityChanged(TownVicinity vicinity)
        {
            float volume;
            // Maps the vicinity to a target volume: InTown 0, TownLocationView and OnTownTile full
            // (1.0), NeighborTownTile mid (0.5), NearTownTile quiet (0.25), anything else 0.
            switch (vicinity)
            {
                case TownVicinity.InTown:
                    volume = 0.0f;
                    break;
                case TownVicinity.TownLocationView:
                    volume = townMapMusicFullVolume;
                    break;
                case TownVicinity.OnTownTile:
                    volume = townMapMusicFullVolume;
                    break;
                case TownVicinity.NeighborTownTile:
                    volume = townMapMusicMidVolume;
                    break;
                case TownVicinity.NearTownTile:
                    volume = townMapMusicQuietVolume;
                    break;
                default:
                    volume = 0.0f;
                    break;
            }

            // Zero volume fades out and drops the current music. The coroutine holds its own
            // reference, so the field can be cleared right away.
            if(volume <= 0.0f)
            {
                if(townMapMusic != null && townMapMusic.soundResult != null && townMapMusic.soundResult.ActingVariation != null)
                {
                    StartCoroutine(FadeOutCurrentAmbience(townMapMusic));
                }

                townMapMusic = null;
                return;
            }

            if(townMapMusic == null)
            {
                townMapMusic = new FadableAudioData(townMapMusicSoundGroup, townMapMusicTransitionTime, townMapMusicTransitionTime);
                // New music starts with a volume argument of 0 and is then faded up. An existing
                // track moving from NearTownTile to OnTownTile fades from 0.25 to 1.0 over 0.5 s.
                townMapMusic.soundResult = MasterAudio.PlaySound(townMapMusic.audioID, 0.0f);
            }

            if(townMapMusic.soundResult.ActingVariation != null)
            {
                townMapMusic.soundResult.ActingVariation.FadeToVolume(volume, townMapMusic.fadeInTime);
            }
            else
            {
                // Without an acting variation the music is dropped, so the next vicinity change
                // tries to start it again.
                DLogger.Error(844, $"Failed to play town map music ({townMapMusic.audioID})! volume={volume}, fadeInTime={townMapMusic.fadeInTime}, SoundPlayed={townMapMusic.soundResult.SoundPlayed}, SoundScheduled={townMapMusic.soundResult.SoundScheduled}).", ErrorSeverity.Error, ProcessTag.Audio);
                townMapMusic = null;
            }
        }

        /// <summary>
        /// Only re-targets music that is already playing. On the hex map scenes it follows
        /// HexMapUI's current vicinity; elsewhere it fades the music out.
        /// </summary>
        private void UpdateTownMusic(SceneSetup sceneSetup)
        {
            if(townMapMusic == null || townMapMusic.soundResult == null)
            {
                return;
            }

            if(sceneSetup.IsOneOf(SceneSetup.HexMap, SceneSetup.HexExploration))
            {
                TownVicinityChanged(Game.Instance.world.HexMapUI.townVicinity);
            }
            else
            {
                TownVicinityChanged(TownVicinity.AwayFromTowns);
            }
        }

        private void OnGameOver()
        {
            // Fades out the town map music at game over.
            TownVicinityChanged(TownVicinity.AwayFromTowns);
        }

    }
}
