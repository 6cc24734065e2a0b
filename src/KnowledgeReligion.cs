/*
 * Defines a Creativity-stat knowledge card that can carry a dated reminder, shown with a white
 * tint. The full constructor marks the card as consumed on use and gives it a recent-memory
 * reaction. Saving goes through the notification row, so the linked reminder data is written and
 * referenced by id. On load, Extract builds the card with the parameterless constructor, and
 * SetBaseKnowledge then copies the shared fields back.
 */
using Defiance.SaveSystem;
using System;

namespace Archmage
{
    public class KnowledgeReligion : KnowledgeNotification
    {

        /******************
         * CONSTRUCTORS
         * ****************/
        [ForSerializationOnly]
        public KnowledgeReligion()
        {
            // Sets only the stat, label and tint; consumeOnUse and reaction are set by the full
            // constructor but not here.
            skillStat = Stat.Creativity;
            skillText = "Creativity";
            cardTint = new Tuple<int, int, int>(255, 255, 255);
        }

        public KnowledgeReligion(Memory memory,
            string title,
            string description,
            string sprite,
            KnowledgeNotificationData notification) : base(memory, title, description, sprite, notification)
        {
            consumeOnUse = true;
            cardTint = new Tuple<int, int, int>(255, 255, 255);
            reaction = new ReactionTellRecentMemory();
            skillText = "Creativity";
            skillStat = Stat.Creativity;
        }

        /*******************
         * FUNCTIONS
         * *****************/
        /// <summary>
        /// Create a new row for ISaveable
        /// </summary>
        /// <returns>The data row.</returns>
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            KnowledgeDataRow row = new KnowledgeDataRow();
            GameSaveSystem.SaveRow(row, this);
            // The notification row's override also saves the reminder data and records its id,
            // with 0 when none is attached.
            row.SetBaseKnowledgeRow(this);
            return row.id;
        }

        public class KnowledgeDataRow : AbstractKnowledgeNotificationDataRow
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="Archmage.KnowledgeReligion.KnowledgeDataRow"/> class.
            /// </summary>
            public KnowledgeDataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(KnowledgeDataRow).ToString();
            }

            /// <summary>
            /// Extract this data row instance.
            /// </summary>
            public override ISaveable Extract()
            {
                KnowledgeReligion knowledge = new KnowledgeReligion();
                this.SetBaseKnowledge(knowledge);
                return knowledge;
            }
        }
    }
}
