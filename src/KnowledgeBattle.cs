/*
 * Knowledge card variant that is consumed on use, reacts by telling a recent memory, and is tied
 * to Creativity with a white tint. Its own data row type makes a save rebuild a KnowledgeBattle.
 */
using Defiance.SaveSystem;
using System;

namespace Archmage
{
    public class KnowledgeBattle : Knowledge
    {
        [ForSerializationOnly]
        public KnowledgeBattle()
        {
            skillStat = Stat.Creativity;
            skillText = "Creativity";
            cardTint =
                new Tuple<int, int, int>(255, 255, 255);
        }
        public KnowledgeBattle(Memory memory,
                               string title,
                               string description,
                               string sprite)
        : base(memory, title, description, sprite)
        {
            consumeOnUse = true;
            cardTint = 
                new Tuple<int, int, int>(255, 255, 255);
            reaction =
                new ReactionTellRecentMemory();

            skillText = "Creativity";
            skillStat = Stat.Creativity;
        }

        /// <summary>
        /// Returns the existing row id for an object already visited in this save. Otherwise it
        /// saves a new row and then copies fields and references into it.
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

        public class KnowledgeDataRow : Knowledge.AbstractKnowledgeDataRow
        {
            public KnowledgeDataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(KnowledgeDataRow).ToString();
            }

            /// <summary>
            /// Builds through the serialization constructor for skill and tint, then copies the
            /// saved plain fields; references come later through FillReference.
            /// </summary>
            public override ISaveable Extract()
            {
                KnowledgeBattle knowledge = new KnowledgeBattle();
                SetBaseKnowledge(knowledge);
                return knowledge;
            }
        }
    }
}
