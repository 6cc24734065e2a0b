/*
 * Keeps a capped, ordered list of on-screen combat log lines. While enabled it listens for
 * BattleLog messages and spawns one entry per message under the text container. When the cap is
 * reached it evicts the oldest entry. Entries report back through OnRemoved when their fade
 * finishes, so the list also shrinks on its own.
 */
using System.Collections.Generic;
using System.Linq;
using Archmage;
using Defiance;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage {
    public class CombatLogUI : MonoBehaviour {
        public float timeUntilFade = 2;
        public float fadeTime = 1;
        public int maxEntries = 5;

        public CombatLogEntryUI textPrefab;
        
        private List<CombatLogEntryUI> entries = new List<CombatLogEntryUI>();
        private Transform textContainer;

        private void Awake() {
            textContainer = gameObject.GetChildByCustomTag<Transform>("Text Container", true);
        }

        /// <summary>
        /// Entries left from an earlier enable are destroyed, and the entries list is cleared
        /// here.
        /// </summary>
        void OnEnable() {
            textContainer.DestroyAllChildren();
            entries.Clear();
            Messenger<string>.AddListener(Events.BattleLog, DisplayText);
        }
        void OnDisable() {
            Messenger<string>.RemoveListener(Events.BattleLog, DisplayText);
        }

        public void DisplayText(string text) {
            // With maxEntries 5 and five lines listed, the entry at index 0 starts fading early
            // and leaves the list at once, so adding the new line brings the count back to five.
            if(entries.Count == maxEntries) {
                entries.First().FadeOutEarly();
                entries.RemoveAt(0);
            }
            var entry = Instantiate(textPrefab, textContainer);
            entry.Initialize(text, timeUntilFade, fadeTime, this);
            
            entries.Add(entry);
        }

        public void Clear() {
            foreach(var entry in entries) {
                Destroy(entry.gameObject);
            }
            entries.Clear();
        }

        /// <summary>
        /// Remove has no effect if DisplayText already dropped this entry when evicting it.
        /// </summary>
        public void OnRemoved(CombatLogEntryUI entry) {
            entries.Remove(entry);
        }
    }
}
