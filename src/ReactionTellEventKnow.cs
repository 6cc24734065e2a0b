/*
 * Answers that the character knows about a calendar event. Init takes the event from a
 * ReactionAskEventKnow being answered, or else picks one from the calendar of the character's
 * hometown. It then registers two topic tags. "calendarEvent" returns the stored event, and
 * "description" returns a dialogue line chosen by the event's descriptionTemp. The nested DataRow
 * writes and rebuilds the reaction through the save system.
 */
using System;
using System.Collections.Generic;
using Defiance;
using Random = UnityEngine.Random;

namespace Archmage
{
    public class ReactionTellEventKnow : Reaction
    {
        /// <summary>
        /// Set in Init and read by both topic tags. The description tag dereferences it, so it must
        /// be non-null whenever that tag is evaluated.
        /// </summary>
        public CalendarEvent calendarEvent;

        public override void Init()
        {
            base.Init();

            // A reactionTo of any other type, a null reactionTo, or a question with no event set
            // all fall back to the hometown calendar.
            calendarEvent = (reactionTo as ReactionAskEventKnow)?.calendarEvent ?? character.Hometown.calendar.events.Choose();

            tagsTopic.Add("calendarEvent", payload => { return calendarEvent; });
            // The "description" tag picks a line per event type and returns the chosen line.
            tagsTopic.Add("description", payload =>
            {
                // The switch runs on every lookup, so the line follows the event's descriptionTemp
                // at that moment.
                switch (calendarEvent.descriptionTemp)
                {
                    case CalendarEventDescriptionTemp.GoblinAttack:
                        // Each evaluation builds the list again and calls Choose on it. No pick is
                        // stored between lookups.
                        var dialogue = new List<string>() 
                        {
                            "Yes, I heard they got a little girl!", 
                            "I was hiding in my house the whole time.", 
                            "I was hiding in my house the whole time.", 
                        }.Choose();
                        return dialogue;
                    case CalendarEventDescriptionTemp.FamousVisitor:
                        var dialogue2 = new List<string>() 
                        {
                            "Yes, I heard they got a little girl!", 
                            "I was hiding in my house the whole time.", 
                            "I was hiding in my house the whole time.", 
                        }.Choose();
                        return dialogue2;
                    case CalendarEventDescriptionTemp.Fire:
                        var dialogue3 = new List<string>() 
                        {
                            "Yes, I heard they got a little girl!", 
                            "I was hiding in my house the whole time.", 
                            "I was hiding in my house the whole time.", 
                        }.Choose();
                        return dialogue3;
                    case CalendarEventDescriptionTemp.Infestation:
                        var dialogue4 = new List<string>() 
                        {
                            "Yes, I heard they got a little girl!", 
                            "I was hiding in my house the whole time.", 
                            "I was hiding in my house the whole time.", 
                        }.Choose();
                        return dialogue4;
                    case CalendarEventDescriptionTemp.GrandFeast:
                        var dialogue5 = new List<string>() 
                        {
                            "Yes, I heard they got a little girl!", 
                            "I was hiding in my house the whole time.", 
                            "I was hiding in my house the whole time.", 
                        }.Choose();
                        return dialogue5;
                    case CalendarEventDescriptionTemp.FoodShortage:
                        var dialogue6 = new List<string>() 
                        {
                            "Yes, I heard they got a little girl!", 
                            "I was hiding in my house the whole time.", 
                            "I was hiding in my house the whole time.", 
                        }.Choose();
                        return dialogue6;
                    case CalendarEventDescriptionTemp.MagicExperimentAmok:
                        var dialogue7 = new List<string>() 
                        {
                            "Yes, I heard they got a little girl!", 
                            "I was hiding in my house the whole time.", 
                            "I was hiding in my house the whole time.", 
                        }.Choose();
                        return dialogue7;
                    // Event types without their own case get the single generic line.
                    default:
                        var dialogue8 = new List<string>() 
                        {
                            "Yes! That was crazy.", 
                        }.Choose();
                        return dialogue8;
                }

                return calendarEvent;
            });
        }

        public override ulong CreateDataRow()
        {
            // Returns the id recorded for this reaction earlier in the same save instead of
            // writing a duplicate row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);

            row.SetBaseReactionRow(this);

            return row.id;
        }

        public class DataRow : ReactionDataRow
        {
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                // Records the nested type's full name, Archmage.ReactionTellEventKnow+DataRow.
                rowType = typeof(DataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                // Only the base reaction fields come back. calendarEvent stays null until Init
                // runs on the new instance.
                var instance = new ReactionTellEventKnow();
                SetBaseReaction(instance);
                return instance;
            }
        }
    }
}
