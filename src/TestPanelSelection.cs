/*
 * One row of TestPanel. SetData must run after instantiation to give the row its label, owning
 * panel and character. A click shows that character in the panel's content text, and SetTracking
 * passes the toggle's current state to the panel.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Archmage
{
    public class TestPanelSelection : MonoBehaviour, IPointerClickHandler
    {
        public TextMeshProUGUI Name;
        TestPanel testPanel;
        Character character;
        public Toggle toggle;

        public void SetData(string name, TestPanel testPanel, Character character)
        {
            this.Name.text = name;
            this.testPanel = testPanel;
            this.character = character;
        }

        /// <summary>
        /// Depends on SetData having set testPanel and character.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            testPanel.UpdateContentPanel(character);
        }

        public void SetTracking()
        {
            testPanel.SetTracking(toggle.isOn, character);
        }
    }

}
