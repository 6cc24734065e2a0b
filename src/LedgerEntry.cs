/*
 * Represents one dated income and expense record with a category and subcategory, saved as a row.
 * The date is saved as its own row and referenced by id, with 0 standing for no date. On load,
 * Extract copies the numbers and casts the stored ints back to the enums, and FillReference then
 * restores the date from its id.
 */
using Defiance.SaveSystem;

namespace Archmage
{
    public class LedgerEntry : ISaveable
    {
        public WorldDate date;
        public int income;
        public int expense;
        public LedgerCategory category;
        public LedgerSubCategory subcategory;

        public virtual ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.date = this.date == null ? 0 : this.date.CreateDataRow();
            row.income = income;
            row.expense = expense;
            // The enums are stored as their integer values, so renumbering LedgerCategory or
            // LedgerSubCategory would change the categories of saved entries when they are loaded.
            row.category = (int)category;
            row.subcategory = (int)subcategory;
            return row.id;
        }

        public virtual void FillReference(BaseDataRow row)
        {
            DataRow ledgerEntryRow = row as DataRow;
            // If the id does not resolve to a WorldDate, the as cast leaves the date null.
            this.date = GameSaveSystem.GetById(ledgerEntryRow.date) as WorldDate;
        }

        public class DataRow : BaseDataRow
        {
            public ulong date;
            public int income;
            public int expense;
            public int category;
            public int subcategory;

            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // The date is left null here until FillReference resolves it.
                return new LedgerEntry()
                {
                    income = this.income,
                    expense = this.expense,
                    category = (LedgerCategory)this.category,
                    subcategory = (LedgerSubCategory)this.subcategory
                };
            }
        }
    }
}
