/*
 * Holds a list of event lines and a delay setting, and draws lines at random. Unless multiple use
 * is allowed, each drawn line is removed so it is not drawn again.
 */
using System;


using System.Collections.Generic;




using Defiance;
using UnityEngine;

namespace Archmage
{
    public class WorldGenerationEventText
    {
        public List<string> eventText = new List<string>();
        public float timeBetweenEvents;
        public bool multipleUseEvents;

        public WorldGenerationEventText(List<string> eventText, float timeBetweenEvents = 0.2f, bool multipleUseEvents = false)
        {
            // The list is kept by reference, so removals also shrink the caller's list.
            this.eventText = eventText;
            this.timeBetweenEvents = timeBetweenEvents;
            this.multipleUseEvents = multipleUseEvents;
        }

        public string GetRandomEvent(System.Random random)
        {
            var result = random.ChooseOne(eventText);
            if (!multipleUseEvents)
            {
                // Remove drops only the first match, so a duplicated line can still be drawn
                // again.
                eventText.Remove(result);
            }
            return result;
        }
    }
}
