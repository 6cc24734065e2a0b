/*
 * Defines a knowledge card kind tied to the Creativity stat, with a white tint, together with its
 * save row. The full constructor marks the card as consumed on use and gives it a recent-memory
 * reaction. On load, the row's Extract builds the card through the parameterless constructor, and
 * SetBaseKnowledge copies the shared fields back. CreateDataRow reuses the existing id when the
 * object was already written earlier in the same save.
 */
using Defiance.SaveSystem;
using System;

namespace Archmage
{
    public class KnowledgeNature : Knowledge
    {

        /******************
         * CONSTRUCTORS
         * ****************/
        [ForSerializationOnly]
        public KnowledgeNature()
        {
            // Sets only the stat, label and tint; consumeOnUse and reaction are set by the full
            // constructor but not here.
            skillStat = Stat.Creativity;
            skillText = "Creativity";
            cardTint = new Tuple<int, int, int>(255, 255, 255);
        }

        public KnowledgeNature(Memory memory,
            string title,
            string description,
            string sprite) : base(memory, title, description, sprite)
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
            row.SetBaseKnowledgeRow(this);
            return row.id;
        }

        public class KnowledgeDataRow : AbstractKnowledgeDataRow
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="Archmage.KnowledgeNature.KnowledgeDataRow"/> class.
            /// </summary>
            public KnowledgeDataRow()
            {
                // Each row draws a fresh id when built; rowType holds the nested type's full name,
                // e.g. Archmage.KnowledgeNature+KnowledgeDataRow.
                id = GameSaveSystem.GetNextId();
                rowType = typeof(KnowledgeDataRow).ToString();
            }

            /// <summary>
            /// Extract this data row instance.
            /// </summary>
            public override ISaveable Extract()
            {
                KnowledgeNature knowledge = new KnowledgeNature();
                this.SetBaseKnowledge(knowledge);
                return knowledge;
            }
        }
    }
}
