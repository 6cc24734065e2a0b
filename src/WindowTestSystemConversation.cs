/*
 * Drives a test window for conversation text, with a row of inputs per character. ResetData trims
 * rows back to characterCount, rebuilds the input ids by saving each child input, adds missing
 * rows and clears the dialogue, action and thought outputs. SetInputId sorts each id by input name
 * into the Ids lists, indexed by character. Confirming the Reset or Progress control runs
 * ResetData.
 */
using UnityEngine;
using System.Collections.Generic;
using Lanbera.TextAnimator;
using static Defiance.utility;

namespace Archmage
{
    public class WindowTestSystemConversation : UIWindow
    {
        public GameObject divCharacters;

        // A child of divCharacters which each character test will occupy
        [Header("Spawned Elements")]
        public GameObject divCharacterRow;
        /// <summary>
        /// Input ids grouped by role; the per-character lists share one index per character row.
        /// </summary>
        private class Ids
        {
            public int reset;
            public int progress;
            public int addCharacter;
            public List<int> characterNames = new List<int>();
            public List<int> characterDialogues = new List<int>();
            public List<int> characterActions = new List<int>();
            public List<int> characterThoughts = new List<int>();
        }

        List<GameObject> divCharacterRows = new List<GameObject>();
        /// <summary>
        /// Number of rows kept and created by ResetData.
        /// </summary>
        private int characterCount = 2;

        private Ids ids;

        protected override void SetInputId(string name, int id)
        {
            // Unmatched names are ignored.
            switch (name)
            {
                case "Name":
                    ids.characterNames.Add(id);
                    break;
                case "Dialogue":
                    ids.characterDialogues.Add(id);
                    break;
                case "Action":
                    ids.characterActions.Add(id);
                    break;
                case "Thought":
                    ids.characterThoughts.Add(id);
                    break;
                case "Reset":
                    ids.reset = id;
                    break;
                case "Progress":
                    ids.progress = id;
                    break;
                case "AddCharacter":
                    ids.addCharacter = id;
                    break;
            }
        }

        public override void OnChildConfirm(int id)
        {
            // coming from an option row confirming
            if (ids.reset == id)
            {
                ResetData();
                return;
            }

            if (ids.addCharacter == id)
            {
                AddCharacter();
                return;
            }

            if (ids.progress == id)
            {
                ResetData();
                return;
            }
            
        }

        private void AddCharacter()
        {
        }

        protected override void ResetData()
        {
            // Remove the extra character rows
            for (int i = divCharacterRows.Count - 1; i > characterCount - 1; i--)
            {
                Destroy(divCharacterRows[i]);
                divCharacterRows.RemoveAt(i);
            }

            // Replaced before the inputs are saved so the id lists start empty instead of growing
            // with each reset.
            ids = new Ids();

            // Go through the child text inputs of this div
            foreach (UIInput input in GetComponentsInChildren<UIInput>())
            {
                SaveInputData(input);
            }

            for (int i = 0; i < characterCount; i++)
            {
                // Adds only rows that are missing, so existing ones are reused.
                if (divCharacterRows.Count <= i)
                    divCharacterRows.Add(AddGUIChild(divCharacters, divCharacterRow));
            }

            // make sure dialoge and actions clear out
            for (int i = 0, c = characterCount; i < c; i++)
            {
                // Stops early when fewer name inputs were registered than characterCount; the
                // dialogue, action and thought lists must be at least as long as the name list.
                if (ids.characterNames.Count <= i)
                    break;

                // The dialogue output is cleared through its TextAnimator component, while actions
                // and thoughts are cleared by passing null.
                GetInputById(ids.characterDialogues[i]).logic.gameObject.GetComponent<TextAnimator>().ClearText();
                GetInputById(ids.characterActions[i]).logic.UpdateText(null);
                GetInputById(ids.characterThoughts[i]).logic.UpdateText(null);
            }
        }
    }
}
