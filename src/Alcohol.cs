/*
 * Defines two drink items and how each one is written to and rebuilt from a save. Each constructor
 * sets the bottle the drink comes from and its item category. CreateDataRow turns a drink into a
 * nested DataRow with a new save id, and that row's Extract builds a fresh drink and copies the
 * saved base item fields back onto it.
 */
using System;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class DrinkSpicedWine : Drink
    {
        public DrinkSpicedWine()
        {
            this.sourceContainer = new BottleSpicedWine();
            this.sourceCategory = ItemTag.Wine;
        }

        protected override string GetLegacyStatId()
        {
            return Archmage.Legacy.ItemLegacyStatProvider.Id.Wine;
        }

        #region data

        public override UInt64 CreateDataRow ()
        {
            // If this drink is already in visitedObjects, the id recorded for it is returned, so
            // an item referenced from several places is written as one row.
            if(GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            DataRow row = new DataRow();
            // The row is registered with the save system before its item fields are copied in.
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseItemRow(this);

            return row.id;
        }

        public class DataRow : Archmage.Drink.DrinkDataRow
        {
            public DataRow()
            {
                // Each row takes a new id when it is constructed, so each DataRow object stands
                // for one saved item.
                this.id = GameSaveSystem.GetNextId();
                // The stored row type is the full name of this nested class, which ties a saved
                // row back to this drink.
                this.rowType = typeof(DrinkSpicedWine.DataRow).ToString ();
            }

            public override ISaveable Extract()
            {
                // Extract starts from a freshly built drink, so the bottle and category come from
                // the constructor and not from the save.
                DrinkSpicedWine spiced_wine = new DrinkSpicedWine ();
                SetBaseItem (spiced_wine);

                return spiced_wine;
            }
        }
        #endregion
    }

    public class DrinkTrollBloodwine : Drink
    {
        public DrinkTrollBloodwine()
        {
            this.sourceContainer = new BottleTrollBloodwine();
            this.sourceCategory = ItemTag.Spirit;
        }

        #region data

        public override UInt64 CreateDataRow ()
        {
            if(GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseItemRow(this);

            return row.id;
        }

        public class DataRow : Archmage.Drink.DrinkDataRow
        {
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DrinkTrollBloodwine.DataRow).ToString ();
            }

            public override ISaveable Extract()
            {
                DrinkTrollBloodwine bloodwine = new DrinkTrollBloodwine ();
                SetBaseItem (bloodwine);

                return bloodwine;
            }
        }
        #endregion
    }
}
