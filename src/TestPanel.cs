/*
 * A Unity panel that lists characters as clickable rows and shows one character's Output text.
 * While enabled it handles four Messenger events. A selection update rebuilds the rows from the
 * selected characters followed by the tracked ones. A tracked update rebuilds from the tracked
 * list only and opens the panel. Each row is a TestPanelSelection instance that calls back into
 * UpdateContentPanel and SetTracking. selectionGoList holds the spawned rows so each rebuild can
 * destroy them first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Archmage
{
    public class TestPanel : MonoBehaviour
    {
        public GameObject HidePanel;
        public Transform SelectionPanel;
        public TMPro.TextMeshProUGUI ContentPanelText;
        /// <summary>
        /// Every rebuild destroys these and clears the list before spawning new rows, so rows do
        /// not pile up.
        /// </summary>
        List<GameObject> selectionGoList = new List<GameObject>();


        /// <summary>
        /// Each AddListener is paired with a RemoveListener in OnDisable using the same handler, so
        /// a disabled panel receives none of these events.
        /// </summary>
        private void OnEnable()
        {
            Messenger<List<Character>>.AddListener(Events.UpdateTestSelection, UpdateSelectionPanel);
            Messenger.AddListener(Events.UpdateTrackedSelection, UpdateTrackedPanel);
            Messenger.AddListener(Events.ToggleTestPanel, ToggleTestPanel);
            Messenger.AddListener(Events.ShowTestPanel, ShowTestPanel);
        }

        private void OnDisable()
        {
            Messenger<List<Character>>.RemoveListener(Events.UpdateTestSelection, UpdateSelectionPanel);
            Messenger.RemoveListener(Events.UpdateTrackedSelection, UpdateTrackedPanel);
            Messenger.RemoveListener(Events.ToggleTestPanel, ToggleTestPanel);
            Messenger.RemoveListener(Events.ShowTestPanel, ShowTestPanel);
        }

        public void ToggleTestPanel()
        {
            HidePanel.SetActive(!HidePanel.activeSelf);
        }
        public void ShowTestPanel()
        {
            HidePanel.SetActive(true);
        }

        private void UpdateSelectionPanel(List<Character> selectedCharacters)
        {
            foreach (GameObject go in selectionGoList)
            {
                Destroy(go);
            }
            selectionGoList.Clear();

            // A character that is both selected and tracked gets two rows.
            ShowCharactersInList(selectedCharacters);
            ShowCharactersInList(Game.Instance.trackedCharacters);
        }
        private void UpdateTrackedPanel()
        {
            foreach (GameObject go in selectionGoList)
            {
                Destroy(go);
            }
            selectionGoList.Clear();
            
            ShowCharactersInList(Game.Instance.trackedCharacters);
            ShowTestPanel();
        }
        public void UpdateContentPanel(Character selectedCharacter)
        {
            ContentPanelText.text = selectedCharacter.Output();
        }

        public void SetTracking(bool isTracked, Character character)
        {
            if (isTracked)
            {
                // The early return keeps the character from being removed right after it was
                // added.
                Game.Instance.AddTrackedCharacter(character);
                return;
            }
            Game.Instance.RemoveTrackedCharacter(character);
        }
        private void ShowCharactersInList(List<Character> characters)
        {
            foreach (Character character in characters)
            {
                // The row prefab is loaded from Resources for each character and parented under
                // SelectionPanel.
                GameObject instance = Instantiate(Resources.Load("UI/TestPanelSelection"), SelectionPanel) as GameObject;

                instance.GetComponent<TestPanelSelection>().SetData(character.ToString(), this, character);
                
                selectionGoList.Add(instance);
            }
        }

        private void ShowTrackedCharacters()
        {
        }
    }
}
