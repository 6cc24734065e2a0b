/*
 * Defines a Persuasion-stat knowledge card that can carry a dated reminder, shown with its own
 * fixed tint. The caller chooses whether the card is consumed on use and which reaction it has;
 * without a reaction it gets a flatter reaction. Saving goes through the notification row, so the
 * linked reminder data is written by id. On load, Extract builds the card with the parameterless
 * constructor, and SetBaseKnowledge copies the shared fields back.
 */
using Defiance.SaveSystem;
using System;


namespace Archmage
{
    public class KnowledgeRomance : KnowledgeNotification
    {

        /******************
         * CONSTRUCTORS
         * ****************/
        [ForSerializationOnly]
        public KnowledgeRomance()
        {
            // The loading constructor must repeat the tint the full constructor uses, or loaded
            // romance cards would show a different colour.
            skillStat = Stat.Persuasion;
            skillText = "Persuasion";
            cardTint = new Tuple<int, int, int>(216, 71, 197);
        }

        public KnowledgeRomance(Memory memory,
            string title,
            string description,
            string sprite,
            KnowledgeNotificationData notification,
            bool consumeOnUse = false,
            Reaction reaction = null) : base(memory, title, description, sprite, notification)
        {
            this.consumeOnUse = consumeOnUse;
            cardTint = new Tuple<int, int, int>(216, 71, 197);
            // Applies the default only when the caller passes no reaction.
            if (reaction == null)
                reaction = new ReactionTellFlatter();
            this.reaction = reaction;
            skillText = "Persuasion";
            skillStat = Stat.Persuasion;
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
            row.SetBaseKnowledgeRow(this);
            return row.id;
        }

        public class KnowledgeDataRow : AbstractKnowledgeNotificationDataRow
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="Archmage.KnowledgeRomance.KnowledgeDataRow"/> class.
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
                KnowledgeRomance knowledge = new KnowledgeRomance();
                this.SetBaseKnowledge(knowledge);
                return knowledge;
            }
        }
    }
}
