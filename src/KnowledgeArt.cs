/*
 * Knowledge card variant that is consumed on use, tells a recent memory as its reaction, and is
 * tied to Creativity with a white tint. CreateDataRow and the nested KnowledgeDataRow save and
 * rebuild it through the shared AbstractKnowledgeDataRow copying.
 */
using Defiance.SaveSystem;
using System;

namespace Archmage
{
    public class KnowledgeArt : Knowledge
    {
        /// <summary>
        /// Used by Extract on load, so it sets the skill and tint that the data row does not carry.
        /// </summary>
        [ForSerializationOnly]
        public KnowledgeArt()
        {
            skillStat = Stat.Creativity;
            skillText = "Creativity";
            cardTint = new Tuple<int, int, int>(255, 255, 255);
        }
        public KnowledgeArt(Memory memory,
                            string title,
                            string description,
                            string sprite)
        : base(memory, title, description, sprite)
        {
            consumeOnUse = true;
            cardTint = new Tuple<int, int, int>(255, 255, 255);
            reaction = new ReactionTellRecentMemory();

            skillText = "Creativity";
            skillStat = Stat.Creativity;

        }

        /// <summary>
        /// An object already in visitedObjects returns its existing row id, so an object reached
        /// twice is written only once. Otherwise the row is saved first and its fields and
        /// references are filled afterwards.
        /// </summary>
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            KnowledgeDataRow row =
                new KnowledgeDataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseKnowledgeRow(this);

            return row.id;
        }

        /// <summary>
        /// rowType is set to this class name after the base constructor has set the abstract one;
        /// Extract creates a KnowledgeArt from the row.
        /// </summary>
        public class KnowledgeDataRow : Knowledge.AbstractKnowledgeDataRow
        {
            public KnowledgeDataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(KnowledgeDataRow).ToString();
            }

            public override ISaveable Extract()
            {
                KnowledgeArt knowledge = new KnowledgeArt();
                SetBaseKnowledge(knowledge);
                return knowledge;
            }
        }
    }
}
