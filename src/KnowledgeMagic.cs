/*
 * Defines a Scholarship knowledge card bound to a magic school, and the school chooses the card's
 * tint. The full constructor marks the card as consumed on use, gives it a recent-memory reaction
 * and picks the tint from the school. Saving stores the school in the row next to the shared
 * knowledge fields. On load, Extract restores the school and derives the tint from it again, using
 * a table that duplicates the constructor's.
 */
using Defiance.SaveSystem;
using System;

namespace Archmage
{
    public class KnowledgeMagic : Knowledge
    {

        /// <summary>
        /// Drives the card tint and is written to the save row.
        /// </summary>
        public School school;

        /******************
         * CONSTRUCTORS
         * ****************/
        [ForSerializationOnly]
        public KnowledgeMagic()
        {
            // Only the stat and label are set here; on load the tint is assigned in Extract once
            // the school is known.
            skillStat = Stat.Scholarship;
            skillText = "Scholarship";

            
        }

        public KnowledgeMagic(Memory memory,
            School school,
            string title,
            string description,
            string sprite) : base(memory, title, description, sprite)
        {
            consumeOnUse = true;
            this.school = school;

            // Example: School.Fire gives (255, 55, 20); any school not listed here falls to the
            // default white.
            switch (school)
            {
                case School.Arcane:
                    this.cardTint = new Tuple<int, int, int>(241, 0, 255);
                    break;
                case School.Fire:
                    this.cardTint = new Tuple<int, int, int>(255, 55, 20);
                    break;
                case School.Ice:
                    this.cardTint = new Tuple<int, int, int>(33, 193, 255);
                    break;
                case School.Storm:
                    this.cardTint = new Tuple<int, int, int>(253, 255, 101);
                    break;
                case School.Earth:
                    this.cardTint = new Tuple<int, int, int>(154, 133, 87);
                    break;
                default:
                    this.cardTint = new Tuple<int, int, int>(255, 255, 255);
                    break;
            }

            reaction = new ReactionTellRecentMemory();
            skillText = "Scholarship";
            skillStat = Stat.Scholarship;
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
            // The school is the one field this kind adds beyond the shared knowledge row.
            row.school = school;
            return row.id;
        }

        public class KnowledgeDataRow : AbstractKnowledgeDataRow
        {
            /// <summary>
            /// Stored as the enum value so Extract can choose the tint again.
            /// </summary>
            public School school;

            /// <summary>
            /// Initializes a new instance of the <see cref="Archmage.KnowledgeMagic.KnowledgeDataRow"/> class.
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
                KnowledgeMagic retVal = new KnowledgeMagic();
                this.SetBaseKnowledge(retVal);
                retVal.school = school;
                // This table repeats the constructor's, so a tint changed in only one place makes
                // loaded cards look different from newly made ones.
                switch (school)
                {
                    case School.Arcane:
                        retVal.cardTint = new Tuple<int, int, int>(241, 0, 255);
                        break;
                    case School.Fire:
                        retVal.cardTint = new Tuple<int, int, int>(255, 55, 20);
                        break;
                    case School.Ice:
                        retVal.cardTint = new Tuple<int, int, int>(33, 193, 255);
                        break;
                    case School.Storm:
                        retVal.cardTint = new Tuple<int, int, int>(253, 255, 101);
                        break;
                    case School.Earth:
                        retVal.cardTint = new Tuple<int, int, int>(154, 133, 87);
                        break;
                    default:
                        retVal.cardTint = new Tuple<int, int, int>(255, 255, 255);
                        break;
                }
                return retVal;
            }
        }
    }
}
