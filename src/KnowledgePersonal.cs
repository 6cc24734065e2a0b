/*
 * Defines a Persuasion-stat knowledge card that can carry a dated reminder, shown with a white
 * tint. The caller chooses whether the card is consumed on use and which reaction it has; without
 * a reaction it gets an interest reaction. Saving goes through the notification row, which also
 * writes the linked reminder data and keeps its id. On load, the row's Extract builds the card
 * with the parameterless constructor, and SetBaseKnowledge copies the shared fields back.
 */
using Defiance.SaveSystem;
using System;

namespace Archmage
{
    public class KnowledgePersonal : KnowledgeNotification
    {

        /******************
         * CONSTRUCTORS
         * ****************/
        [ForSerializationOnly]
        public KnowledgePersonal()
        {
            // Sets only the stat, label and tint used on load; the reminder data is linked later
            // by FillReference.
            skillText = "Persuasion";
            skillStat = Stat.Persuasion;
            cardTint = new Tuple<int, int, int>(255, 255, 255);
        }

        public KnowledgePersonal(Memory memory,
            string title,
            string description,
            string sprite,
            KnowledgeNotificationData notification,
            bool consumeOnUse = false,
            Reaction reaction = null) : base(memory, title, description, sprite, notification)
        {
            this.consumeOnUse = consumeOnUse;
            cardTint = new Tuple<int, int, int>(255, 255, 255);
            // Applies the default only when no reaction is passed, so the starter cards keep the
            // reactions OnNewGame gives them.
            if (reaction == null)
                reaction = new ReactionTellInterest();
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
            // This is the notification row's override, so the reminder data is saved and linked
            // here as well.
            row.SetBaseKnowledgeRow(this);
            return row.id;
        }

        public class KnowledgeDataRow : AbstractKnowledgeNotificationDataRow
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="Archmage.KnowledgePersonal.KnowledgeDataRow"/> class.
            /// </summary>
            public KnowledgeDataRow()
            {
                // The base row constructor has already drawn an id; this one replaces it with a
                // newer one.
                id = GameSaveSystem.GetNextId();
                rowType = typeof(KnowledgeDataRow).ToString();
            }

            /// <summary>
            /// Extract this data row instance.
            /// </summary>
            public override ISaveable Extract()
            {
                KnowledgePersonal knowledge = new KnowledgePersonal();
                this.SetBaseKnowledge(knowledge);
                return knowledge;
            }
        }
    }
}
