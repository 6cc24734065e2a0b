/*
 * A biography book with a fixed base value of 100 that adds no effect on completion beyond the
 * common read handling, and saves only the shared BookDataRow fields.
 */
using System;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
	public class BookBiography : Book
	{
		protected override void FillBookDetailsInternal()
		{
            this.baseValue = 100;
        }

		public override string GetTypeDescription()
		{
			// Shows the rarity tag followed by the word Biography.
			return string.Format("{0} Biography", Tag.Rarity(this.rarity));
		}

		public override string GetFeatureDescription()
		{
			return base.GetFeatureDescription();
        }

        public override string TypeAsText() => "Biography";

        public override void FinishBook(bool showEventCard = true)
		{
			base.FinishBook(showEventCard: showEventCard);
		}

        /// <summary>
        /// Follows the same visited-check save pattern as the other book types, with no fields
        /// beyond the base row.
        /// </summary>
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) { return GameSaveSystem.visitedObjects[this]; }
            BookBiography.DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseItemRow(this);
            return row.id;
        }

        [global::System.Serializable]
        public class DataRow : Book.BookDataRow
        {
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(BookBiography.DataRow).ToString();
            }

            /// <summary>
            /// Rebuilds the book from the stored scalars; the reference fields are filled by
            /// Book.FillReference, not here.
            /// </summary>
            public override ISaveable Extract()
            {
                BookBiography obj = new BookBiography();
                SetBaseItem(obj);
                return obj;
            }
        }
    }
}
