/*
 * Holds one line of custom speech together with its context. CanSay always permits it, and
 * GetSpeechText returns the text passed to the constructor.
 */
using UnityEngine;
using Archmage.Quests;

namespace Archmage {
    public class CustomSpeechData {
        private SpeechContext speechContext;
        private string speechText = "";

        public CustomSpeechData(string speechText, SpeechContext speechContext) {
            this.speechText = speechText;
            this.speechContext = speechContext;
        }

        public bool CanSay() {
            return true;
        }

        public string GetSpeechText() {
            return speechText;
        }
    }
}
