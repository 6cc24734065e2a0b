/*
 * Connects one clickable event card button to its manager. SetUpButton has to run first, because a
 * click passes the stored value to the stored manager.
 */
using QFSW.QC.Actions;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Archmage
{
    public class EventCardButton : MonoBehaviour, IPointerClickHandler
    {
        private string buttonValue;
        private EventCardManager eventCardManager;

        public void SetUpButton(EventCardManager eventCardManager, string description, string buttonValue)
        {
            GetComponentInChildren<TextMeshProUGUI>().text = description;
            this.eventCardManager = eventCardManager;
            this.buttonValue = buttonValue;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            eventCardManager.ButtonClicked(buttonValue);
        }
    }
}
