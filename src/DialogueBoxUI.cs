/*
 * Shows a spoken message in a panel and hides it again once the reading time ApplicationMaster
 * estimates for it has passed. Awake clears the box so it starts hidden.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Defiance;

namespace Archmage
{
    public class DialogueBoxUI : MonoBehaviour
    {
        public TextMeshProUGUI text;
        public Image panel;

        void Awake()
        {
            ClearDialogue();
        }

        public void Say(string message)
        {
            float time = ApplicationMaster.Instance.HowLongToRead(message);
            text.text = message;
            panel.enabled = true;
            // Each call starts its own timed close.
            StartCoroutine(CloseBoxAfter(time));
        }

        IEnumerator CloseBoxAfter(float time)
        {
            yield return new WaitForSeconds(time);
            ClearDialogue();
        }

        void ClearDialogue()
        {
            text.text = "";
            panel.enabled = false;
        }
    }
}
