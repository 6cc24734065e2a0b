/*
 * Pairs a trait type with an integer opinion and saves and restores both. CreateDataRow reuses an
 * id already in visitedObjects, otherwise writes a row holding the enum as its int value; Extract
 * casts it back.
 */
using Defiance;
using Defiance.SaveSystem;
using System;

namespace Archmage
{
    [Serializable]
    public class TraitOpinion : ISaveable
    {
        public TraitType type;
        public int opinion;

        public virtual ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            DataRow row = new DataRow();

            GameSaveSystem.SaveRow(row, this);

            // Stored as the enum's number, so renumbering TraitType would load old saves as
            // different traits.
            row.type = (int)type;
            row.opinion = opinion;

            return row.id;
        }

        /// <summary>
        /// Nothing to resolve: the row holds only plain values, with no ids of other saved objects.
        /// </summary>
        public virtual void FillReference(BaseDataRow row)
        {

        }

        public class DataRow : BaseDataRow
        {
            public int type;
            public int opinion;

            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                TraitOpinion traitOpinion = new TraitOpinion
                {
                    type = (TraitType)type,
                    opinion = opinion,
                };

                return traitOpinion;
            }
        }
    }
}
