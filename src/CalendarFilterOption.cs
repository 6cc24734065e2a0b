/*
 * One row of the calendar filter list. It shows an event type's name tinted in that type's color,
 * and when toggled it reports the type and checked state to the CalendarFilterIU above it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage
{
    public class CalendarFilterOption : MonoBehaviour
    {
        public TextMeshProUGUI Name;
        public Image iconImage;
        public CalendarEventType calendarEventType;
        public CalendarFilterIU calendarFilterUI;

        void Initialize()
        {
            calendarFilterUI = GetComponentInParent<CalendarFilterIU>();
        }

        public void SetColor(Color color)
        {
            iconImage.color = color;
            Name.color = color;
        }

        public void SetName(string name)
        {
            Name.text = name;
        }

        /// <summary>
        /// The parent is looked up lazily on the first toggle, because nothing else calls
        /// Initialize, so the option must sit under a CalendarFilterIU.
        /// </summary>
        public void FilterChanged(bool isChecked)
        {
            if(!calendarFilterUI)
                Initialize();

            calendarFilterUI.OnFilterChange(calendarEventType, isChecked);
        }

    }
}
