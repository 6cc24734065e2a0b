/*
 * Defines a knowledge card kind tied to the Creativity stat, with a white tint, together with its
 * save row. The full constructor marks the card as consumed on use and gives it a recent-memory
 * reaction. The parameterless constructor is the one the row's Extract uses on load, and
 * SetBaseKnowledge then copies the shared fields back. CreateDataRow returns the id already
 * assigned when the object was written earlier in the same save pass.
 */
using Defiance.SaveSystem;
using System;

namespace Archmage
{
    public class KnowledgeBeauty : Knowledge
    {

        /******************
         * CONSTRUCTORS
         * ****************/
        [ForSerializationOnly]
        public KnowledgeBeauty()
        {
            // The loading constructor sets only the stat, label and tint; it does not set
            // consumeOnUse or reaction the way the full constructor does.
            skillStat = Stat.Creativity;
            skillText = "Creativity";
            cardTint = new Tuple<int, int, int>(255, 255, 255);
        }

        public KnowledgeBeauty(Memory memory,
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
            // An object reached a second time during one save gets back its existing id instead of
            // a second row.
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
            /// Initializes a new instance of the <see cref="Archmage.KnowledgeBeauty.KnowledgeDataRow"/> class.
            /// </summary>
            public KnowledgeDataRow()
            {
                // Each row draws a fresh id when built; rowType holds the nested type's full name,
                // e.g. Archmage.KnowledgeBeauty+KnowledgeDataRow.
                id = GameSaveSystem.GetNextId();
                rowType = typeof(KnowledgeDataRow).ToString();
            }

            /// <summary>
            /// Extract this data row instance.
            /// </summary>
            public override ISaveable Extract()
            {
                KnowledgeBeauty knowledge = new KnowledgeBeauty();
                this.SetBaseKnowledge(knowledge);
                return knowledge;
            }
        }
    }
}
