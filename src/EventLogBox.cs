/*
 * Shows the game's log text in a box and toggles the animator's Expanded flag when the box is
 * clicked. The text is redrawn on enable, and on every UpdateEventLog message while enabled, from
 * the game's log builder.
 */
using System;
using System.Text;
using Defiance;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage {
    public class EventLogBox : MonoBehaviour {
        #region Properties

        [GetByTag("Text")]
        [SerializeField] private TextMeshProUGUI eventLogText = null;

        [GetByTag("Button")]
        [SerializeField] private Button eventLogClicker = null;
        
        [GetByTag("Animator")]
        [SerializeField] private Animator animator = null;
        
        #endregion
        
        #region Initialize
        
        private void Awake() {
            eventLogClicker.onClick.AddListener(ClickEventLog);
        }

        #endregion
        
        #region Attach / Detach
        
        private void OnEnable() {
            Messenger.AddListener(Events.UpdateEventLog, UpdateEventLog);
            // The immediate redraw makes the text current on enable, without waiting for the next
            // message.
            UpdateEventLog();
        }
        
        private void OnDisable() {
            Messenger.RemoveListener(Events.UpdateEventLog, UpdateEventLog);
        }
        
        #endregion
        
        #region Interaction

        private void ClickEventLog() {
            // Flips the animator's current value, so each click alternates between expanded and
            // collapsed.
            bool expanded = !animator.GetBool("Expanded");
            animator.SetBool("Expanded", expanded);
        }

        private void UpdateEventLog() {
            // With no Game instance, an empty builder is used and the text is blanked.
            StringBuilder stringBuilder = Game.Instance?.logCopy ?? new StringBuilder();
            // The copy starts at index 0, so a 20000-character log shows only its first 16000
            // characters.
            int numChars = Math.Min(16000, stringBuilder.Length);
            char[] chars = new char[numChars];
            stringBuilder.CopyTo(0, chars, 0, numChars);
            eventLogText.text = new string (chars);
        }
        
        #endregion
    }
}
