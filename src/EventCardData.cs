/*
 * Holds what an event card shows and what it does. The constructor fills the display fields and
 * the action, and the callbacks are set with an object initializer after construction, as the
 * steal roll card does with onClose.
 */
using System;

namespace Archmage
{
    public class EventCardData
    {
        public string title;
        public string imageName;
        public string description;

        public string resultLeft;
        public string resultRight;

        public string totalLeft;
        public string totalRight;

        public string difficulty;

        //multi-part dice roll result strings
        public bool skillCheckResult;

        public EventCardAction eventCardAction;
        /// <summary>
        /// Passed back to onClose when the card closes. The steal sequence uses it to carry the
        /// skill test result.
        /// </summary>
        public object payload;
        public Action<object> onClose;
        public string soundEffect;
        /// <summary>
        /// Defaults to true. The constructor never changes it.
        /// </summary>
        public bool isValidForQueue = true;
        public Action<int> onRollDice;


        public EventCardData(
            string title,
            string imageName,
            string description,
            EventCardAction eventCardAction,
            object payload = null,
            string soundEffect = "",
            bool skillCheckResult = false,
            string resultRight = null,
            string totalRight = null,
            string resultLeft = null,
            string difficulty = null,
            string totalLeft = null
        )
        {
            this.title = title;
            this.imageName = imageName;
            this.description = description;
            this.eventCardAction = eventCardAction;
            this.soundEffect = soundEffect;
            this.payload = payload;
            this.skillCheckResult = skillCheckResult;

            this.resultRight = resultRight;
            this.totalRight = totalRight;

            this.resultLeft = resultLeft;
            this.totalLeft = totalLeft;

            this.difficulty = difficulty;
        }
    }
}
