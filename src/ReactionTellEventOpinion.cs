/*
 * Lets a character share an opinion on a calendar event. Init resolves the event from the reaction
 * being answered, trying four event ask and tell reactions. If none supplies one, it falls back to
 * an event the character knows. It then registers a "calendarEvent" tag and a "description" tag
 * whose line depends on the event's descriptionTemp. GetDescription and GetDescriptionGroup pass
 * their text through GetParsedDialogue, and the nested DataRow saves and rebuilds the reaction.
 */
using System;
using Defiance;
using Random = UnityEngine.Random;

namespace Archmage
{
    public class ReactionTellEventOpinion : Reaction
    {
        public CalendarEvent calendarEvent;
        
        public override string GetDescription()
        {
            // The placeholder names the same "calendarEvent" key that Init registers in tagsTopic.
            return GetParsedDialogue("Here's what I think about [topic.calendarEvent.name]...");
        }

        public override string GetDescriptionGroup()
        {
            // A constant group label, parsed the same way as GetDescription.
            return GetParsedDialogue("Share Thoughts On Events");
        }

        public override void Init()
        {
            base.Init();
            
            // The types are checked in the order written, and the first match with a non-null
            // event wins. A null reactionTo goes straight to GetEventKnown.
            calendarEvent = (reactionTo as ReactionAskEventKnow)?.calendarEvent 
                            ?? (reactionTo as ReactionTellEventKnow)?.calendarEvent
                            ?? (reactionTo as ReactionTellEventOpinion)?.calendarEvent
                            ?? (reactionTo as ReactionAskEventOpinion)?.calendarEvent
                            ?? character.GetEventKnown();

            tagsTopic.Add("calendarEvent", payload => { return calendarEvent; });
            tagsTopic.Add("description", payload =>
            {
                // Default line. It stays in place for any descriptionTemp that no case below
                // replaces.
                string dialogue = "Yes! That was crazy.";
                // Dereferences calendarEvent, so the tag must not be evaluated while it is null.
                switch (calendarEvent.descriptionTemp)
                {
                    case CalendarEventDescriptionTemp.GoblinAttack:
                        // Each case picks one of three lines from a new array on every lookup.
                        dialogue = new[]
                        {
                            "Yes, some soldiers marched right past my house!", 
                            "I was hiding in my house the whole time.", 
                            "It's all anyone's talking about.",
                        }.Choose();
                        break;
                    case CalendarEventDescriptionTemp.FamousVisitor:
                        dialogue = new[]
                        {
                            "I'm so sick of hearing about them...", 
                            "Yes, I was actually hoping to meet them here!", 
                            "Yes, my kids won't stop talking about them.",
                        }.Choose();
                        break;
                    case CalendarEventDescriptionTemp.Fire:
                        dialogue = new[]
                        {
                            "I heard it started from one of the kids playing with fireworks.", 
                            "I'll bet those mages did it.", 
                            "I could feel it from my house.",
                        }.Choose();
                        break;
                    case CalendarEventDescriptionTemp.Infestation:
                        dialogue = new[]
                        {
                            "Ugh. Disgusting critters.", 
                            "I can't stop thinking that I'm seeing one dart from the corner of my eye.", 
                            "I swore I heard them scurrying around a few weeks ago, but my spouse didn't believe me!",
                        }.Choose();
                        break;
                    case CalendarEventDescriptionTemp.GrandFeast:
                        dialogue = new[]
                        {
                            "I'm looking forward to it!", 
                            "I'm sure it will be excellent!", 
                            "Eh, it's all a big show for the rich people. I could care less.",
                        }.Choose();
                        break;
                    case CalendarEventDescriptionTemp.FoodShortage:
                        dialogue = new[]
                        {
                            "I've gone hungry for too long.", 
                            "I've gone back to the market every day to check on things.", 
                            "Fortunately, my family just stocked up beforehand.",
                        }.Choose();
                        break;
                    case CalendarEventDescriptionTemp.MagicExperimentAmok:
                        dialogue = new[]
                        {
                            "Rotten mages.", 
                            "I can't believe this happened among the Conclave.",
                            "I can't believe we still have to live in fear of these mages.",
                        }.Choose();
                        break;
                }

                return dialogue;
            });
        }

        public override ulong CreateDataRow()
        {
            // A reaction already saved in this pass returns its existing id rather than a new row.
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
                // Stores Archmage.ReactionTellEventOpinion+DataRow as the row type.
                rowType = typeof(DataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                // The rebuilt reaction has no calendarEvent until Init resolves it again.
                var instance = new ReactionTellEventOpinion();
                SetBaseReaction(instance);
                return instance;
            }
        }
    }
}
