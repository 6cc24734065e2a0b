/*
 * Base class for game scenes. Initialize subscribes to pass-hours and equipment-updated messages
 * and then calls the subclass hook. Close removes both listeners, runs the close hook and stops
 * coroutines, so each Initialize needs a matching Close. KeyHandler maps keys to saving, windows,
 * the dungeon map, a hold-to-speed-up mode and passing time. DoSpellParticleEffects plays the cast
 * sound and tweens an effect from spellOrigin to spellTarget, which callers set beforehand.
 */
using System;
using Archmage.Combat;
using Archmage.UI.Transition;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Archmage
{
    public abstract class Scene : MonoBehaviour
    {
        [Header( "Base Scene Parameters" )]
        // Tracking Variables
        [HideInInspector]
        public string state;
        [HideInInspector]
        public string sceneName; // This is the sceneName of the scene we're currently in.
        [HideInInspector]
        public Vector3 spellOrigin;
        [HideInInspector]
	    public Vector3 spellTarget;

        /// <summary>
        /// The position of the canvas
        /// </summary>
        readonly Vector3 ORIGINAL_CANVAS_POSITION = Vector3.zero;

        /// <summary>
        /// Seconds the speed-up key has been held, reused as the timer between passed hours.
        /// </summary>
        float keyDownTime;
        /// <summary>
        /// Per-frame speed-up action while the key is held; null means speed-up has not started
        /// yet.
        /// </summary>
        Action processSpeedUp;

        int hoursPassed;

        public void Initialize() {
            Defiance.DLogger.Log( $"Initializing scene {this}" );
            Messenger<float>.AddListener( Events.PassHours, OnPassTime );
            Messenger.AddListener(Events.EquipmentUpdated, UpdateGUI);
            InitializeInternal();
        }

        public void Close() {
            Defiance.DLogger.Log( $"Clearing scene {this}" );
            Messenger<float>.RemoveListener( Events.PassHours, OnPassTime );
            Messenger.RemoveListener(Events.EquipmentUpdated, UpdateGUI);
            CloseInternal();
            StopAllCoroutines();
        }

        public virtual void MenuOptionLeave(object payload = null) {
            Game.Instance.TravelToParentLocation();
        }

        protected virtual void InitializeInternal() {
            
        }

        protected virtual void CloseInternal() {
            
        }

        public virtual void SceneUpdate() {
        }

        public virtual void UpdateGUI() {
        }

        public virtual bool ShouldDarkenBehindHUD() {
            return false;
        }

        public virtual void KeyHandler() {
            // Saving returns at once, so no other key is handled in that frame.
            if( Input.GetKeyDown( Keys.Save ) ) {
                Game.Instance.TrySaveWithoutQuitting();
                return;
            }

            // Opening up various windows, these can only occur when the player is free in the scene.
            if( Input.GetKeyDown( Keys.CharacterSheet ) ) {// Character Sheet
                Messenger.Broadcast( Events.CharacterSheet );
            }

            if( Input.GetKeyDown( Keys.Inventory ) ) {// Inventory
                InventorySystemWindow.ToggleInventory();
            }
            else if( Input.GetKeyDown( Keys.InventoryToggleAll ) ) { // Inventory and Storage at the same time
                InventorySystemWindow.ShowAllInventories();
            }

            if( Input.GetKeyDown( Keys.OpenBugReportWindow ) ) {
                WindowBugReport.Create();
            }

            if( Input.GetKeyDown( Keys.QuestLog ) ) {
                Messenger.Broadcast( Events.QuestLog );
            }

            // With the character sheet open, the menu key switches tabs instead of opening or
            // cancelling settings.
            if( Input.GetKeyDown( Keys.GameMenu ) && CharacterSheet.IsOpen() ) {
                HUDController.Instance.ToggleTabCore();
            }
            else if( Input.GetKeyDown( Keys.GameMenu ) ) {
                if( WindowSettings.instance == null ) {
                    WindowSettings.Create();
                }
                else {
                    WindowSettings.instance.CancelSettings();
                }
            }

            // Allows you to only toggle the minimap in a dungeon.
            if( this is SceneDungeon && Input.GetKeyDown( Keys.MapToggle ) ) {
                // This blocks the map from being opened when in conversation with a NPC
                if( Game.Instance.CurrentNPC == null ) {
                    Messenger.Broadcast( Events.ToggleMap );
                }
            }

            // Used to quickly skip dialog and make things zoom along.
            if( Input.GetKeyDown( Keys.SpeedUp ) ) {
                // Holding the key first shows a notice until the begin delay is reached. Then a
                // delegate is installed that passes one hour each interval. Releasing the key
                // clears it, so the next hold starts from the delay again.
                keyDownTime = 0;
            }
            if( Input.GetKey( Keys.SpeedUp ) ) {
                keyDownTime += Time.deltaTime;

                if( processSpeedUp != null ) {
                    processSpeedUp();
                }
                else if ( keyDownTime >= Constants.SpeedUpBeginDelay ) {
                    keyDownTime = 0;
                    // Counts the hours passed during this hold for the notice, starting again on
                    // each new hold.
                    hoursPassed = 0;
                    processSpeedUp = delegate {
                        keyDownTime += Time.deltaTime;
                        if( keyDownTime == 0 || keyDownTime >= Constants.SpeedUpInterval ) {
                            hoursPassed++;
                            Game.Instance.PassHours( 1 );
                            Game.Instance.NoticeTimed( Tag.Count( (ulong) hoursPassed, "hour" ) + " passed.", true, 1f );
                            keyDownTime = 0;
                        }
                    };
                    // The mode is chosen once, when the delegate is installed. If a fade,
                    // transition or blocking sound is in progress, the hold skips those instead of
                    // passing hours until the key is released.
                    if( Game.Instance.screenFadeManager.FadeInProgress || TransitionManager.InProgress || SoundManager.IsPlayingCancellableSounds ) {
                        // Skip ahead instead while a scene transition is in progress
                        processSpeedUp = ProcessSpeedUpSFE;
                    }
                }
                else {
                    Game.Instance.NoticeTimed( "Speeding up...", false, Constants.SpeedUpBeginDelay );
                }

                void ProcessSpeedUpSFE() {
                    Game.Instance.screenFadeManager.Skip( 0.5f );
                    TransitionManager.Skip();
                    SoundManager.CancelAllBlockingSounds();
                }
            }
            if( Input.GetKeyUp( Keys.SpeedUp ) ) {
                processSpeedUp = null;
            }

            // Adds an hour for testing purposes
            if( Input.GetKeyDown( Keys.PassTimeHour ) || Input.GetKeyDown( KeyCode.KeypadPlus ) ) {
                Game.Instance.PassHours( 1 );
            }
        }

        protected virtual void OnCast() {
        }

        public void DoSpellParticleEffects(Spell spell)
        {
            MasterAudioObjectController.PlaySoundDirect(spell.template.OnCastSFX());
            var effect = Instantiate(Resources.Load("Spells/InvisibilityImpact"), spellOrigin, Quaternion.identity) as GameObject;
            effect.SetActive(true);
            effect.transform.SetAsLastSibling();
            effect.transform.DOMove(spellTarget, 0.5f).SetEase(Ease.InQuad);
            // Destroyed after half a second, the same length as the move tween.
            Destroy(effect, .5f);
        }

        /// <summary>
        /// The hour count is ignored; any passage of time refreshes the GUI.
        /// </summary>
        void OnPassTime(float hours) {
            UpdateGUI();
        }
    }
}
