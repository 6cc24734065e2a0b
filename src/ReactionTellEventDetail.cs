/*
 * Lets a character give details about a calendar event. Init takes the event from the reaction
 * being answered when that is one of five event-related ask or tell reactions. Otherwise it uses
 * an event the character knows. It then exposes the event as the "calendarEvent" tag, which
 * GetDescription's placeholder names. The nested DataRow handles saving and rebuilding.
 */
namespace Archmage
{
    public class ReactionTellEventDetail : Reaction
    {
        public CalendarEvent calendarEvent;

        public override string GetDescriptionGroup()
        {
            return $"Tell Event Details";
        }

        public override string GetDescription()
        {
            return GetParsedDialogue($"Tell About [topic.calendarEvent.name]");
        }

        public override void Init()
        {
            base.Init();
            // The types are checked in the order written. The first one that matches and carries a
            // non-null event wins.
            calendarEvent = (reactionTo as ReactionTellEventKnow)?.calendarEvent
                            ?? (reactionTo as ReactionAskEventKnow)?.calendarEvent
                            ?? (reactionTo as ReactionTellEventOpinion)?.calendarEvent
                            ?? (reactionTo as ReactionAskEventOpinion)?.calendarEvent
                            ?? (reactionTo as ReactionAskEventDetail)?.calendarEvent
                            ?? null;
            
            // Also reached when reactionTo is null, because every as-cast then yields null.
            if (calendarEvent == null)
            {
                calendarEvent = character.GetEventKnown();
            }

            tagsTopic.Add("calendarEvent", payload =>
            {
                return calendarEvent;
            });
        }

        public override ulong CreateDataRow()
        {
            // An already-saved reaction returns its existing id, so it is written only once per
            // save.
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
                // Stores Archmage.ReactionTellEventDetail+DataRow as the row type.
                rowType = typeof(DataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                var instance = new ReactionTellEventDetail();
                SetBaseReaction(instance);
                return instance;
            }
        }
    }
}
