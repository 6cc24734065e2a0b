/*
 * Builds one filter option per CalendarEventType under its own transform at Start. It then relays
 * each option's checked or unchecked change to the CalendarUI filter list. The options find this
 * component through their parents when they are first toggled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage
{
    public class CalendarFilterIU : MonoBehaviour
    {
        public CalendarUI calendarUI;

    	void Start()
        {
            CreateFilterOptions();
    	}
    	
    	void Update()
        {
    		
    	}

        void CreateFilterOptions()
        {
            // Enum.GetValues returns the values sorted by their underlying numbers, so the options
            // appear in that order.
            foreach (CalendarEventType calendarEventType in (CalendarEventType[])System.Enum.GetValues(typeof(CalendarEventType)))
            {
                AddFilterOption(calendarEventType);
            }
        }

        void AddFilterOption(CalendarEventType calendarEventType)
        {
            // The FilterOption prefab is loaded from Resources and must carry a
            // CalendarFilterOption component.
            GameObject option = Instantiate(Resources.Load("UI/TimeBar/FilterOption"), transform) as GameObject;
            CalendarFilterOption cfo = option.GetComponent<CalendarFilterOption>(); 
            cfo.SetName(calendarEventType.ToString());
            cfo.SetColor(CalendarUI.GetColorFromEventType(calendarEventType));
            cfo.calendarEventType = calendarEventType;
        }

        /// <summary>
        /// Checked adds the type to the CalendarUI filter list and unchecked removes it; calendarUI
        /// must be assigned in the inspector.
        /// </summary>
        public void OnFilterChange(CalendarEventType calendarEventType, bool isChecked)
        {
            if (isChecked)
                calendarUI.AddtoFilterList(calendarEventType);
            else
                calendarUI.RemoveFromFilterList(calendarEventType);
        }
    }
}
