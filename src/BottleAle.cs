/*
 * Defines a bottled ale item, three variants of it, and a factory that returns one bottle picked
 * from seven kinds. The kinds differ in the design-data name they report and in their save row.
 * Saving follows one pattern for each kind: CreateDataRow reuses the id of an item already visited
 * in the current save; otherwise it builds a row of the matching nested type, registers it and
 * copies the base item fields into it. Loading goes back through the row's Extract, which builds a
 * new item of that kind and applies the saved base fields.
 */
using Defiance;
using System.Collections.Generic;

namespace Archmage
{
    public class BottleAle : Item
    {
        /// <summary>
        /// Builds one instance of each of seven bottle kinds and returns whichever
        /// utility.ChooseOne picks; the others are dropped. A new kind becomes reachable here only
        /// if it is added to this list.
        /// </summary>
        public static BottleAle CreateRandomAle()
        {
            return utility.ChooseOne(new List<BottleAle>() { new BottleAle(), new BottleGoldenAle(), new BottleSmallBeer(), new BottleCider(), new BottleBeer(), new BottleMead(), new BottleLongbeardLager() });
        }

        /// <summary>
        /// Each subclass overrides this with its own name, so a variant does not report BottleAle's
        /// name.
        /// </summary>
        protected override string GetDesignDataName()
        {
            return "BottleAle";
        }

        public override ulong CreateDataRow()
        {
            // An item already visited in this save keeps a single row, and the id recorded on the
            // first visit is returned instead of writing a second row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            BottleAleDataRow newRow = new BottleAleDataRow();
            // The row goes to SaveRow before SetBaseItemRow fills it, so the row and its id
            // already exist while nested objects are saved during filling.
            GameSaveSystem.SaveRow(newRow, this);
            newRow.SetBaseItemRow(this);
            return newRow.id;
        }
        public class BottleAleDataRow : Item.ItemDataRow
        {
            public BottleAleDataRow()
            {
                id = GameSaveSystem.GetNextId();
                // typeof(...).ToString() gives the full nested name,
                // Archmage.BottleAle+BottleAleDataRow, so each kind's row records its exact type.
                rowType = typeof(BottleAleDataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                BottleAle newItem = new BottleAle();
                SetBaseItem(newItem);
                return newItem;
            }
        }
    }

    public class BottleGoldenAle : BottleAle
    {
        protected override string GetDesignDataName()
        {
            return "BottleGoldenAle";
        }
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            DataRow newRow = new DataRow();
            GameSaveSystem.SaveRow(newRow, this);
            newRow.SetBaseItemRow(this);
            return newRow.id;
        }
        /// <summary>
        /// The BottleAleDataRow constructor runs first and sets its own id and rowType; this
        /// constructor then overwrites both with a new id and this type's name.
        /// </summary>
        public class DataRow : BottleAle.BottleAleDataRow
        {
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(BottleGoldenAle.DataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                BottleGoldenAle newItem = new BottleGoldenAle();
                SetBaseItem(newItem);
                return newItem;
            }
        }
    }

    public class BottleSmallBeer : BottleAle
    {
        protected override string GetDesignDataName()
        {
            return "BottleSmallBeer";
        }
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            DataRow newRow = new DataRow();
            GameSaveSystem.SaveRow(newRow, this);
            newRow.SetBaseItemRow(this);
            return newRow.id;
        }
        public class DataRow : BottleAle.BottleAleDataRow
        {
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(BottleSmallBeer.DataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                BottleSmallBeer newItem = new BottleSmallBeer();
                SetBaseItem(newItem);
                return newItem;
            }
        }
    }
    public class BottleCider : BottleAle
    {
        protected override string GetDesignDataName()
        {
            return "BottleCider";
        }
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            DataRow newRow = new DataRow();
            GameSaveSystem.SaveRow(newRow, this);
            newRow.SetBaseItemRow(this);
            return newRow.id;
        }
        public class DataRow : BottleAle.BottleAleDataRow
        {
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(BottleCider.DataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                BottleCider newItem = new BottleCider();
                SetBaseItem(newItem);
                return newItem;
            }
        }
    }
}
