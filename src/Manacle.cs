/*
 * Sets up the manacle's strength limit and description. It saves and loads like the other gear:
 * CreateDataRow writes one row per item, and DataRow.Extract rebuilds a default Manacle before
 * SetBaseItem restores the saved fields.
 */
using System;
using Archmage;

namespace Archmage
{
    [Serializable]
    public class Manacle : Gear
    {

        public Manacle() : base()
        {
            useEffect = 10; //Restrict creatures of STR up to 10
            // Built after useEffect is assigned, so the highlighted number reads 10.
            itemSpecificText = Tag.Bad("NOT IMPLEMENTED\n") + "Binds a prisoner of up to strength +" + Tag.Highlight(useEffect.ToString());
        }

        override public UInt64 CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            DataRow dataRow = new DataRow();
            GameSaveSystem.SaveRow(dataRow, this);
            dataRow.SetBaseItemRow(this);
            return dataRow.id;
        }
        new public class DataRow : Item.ItemDataRow
        {
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(Manacle.DataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                Manacle manacle = new Manacle();
                this.SetBaseItem(manacle);
                return manacle;
            }
        }
    }
}
