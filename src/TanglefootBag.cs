/*
 * Describes the tanglefoot bag's entangling effect from the duration range it inherits. It saves
 * and loads like the other gear: CreateDataRow writes one row per item, and DataRow.Extract
 * rebuilds a default TanglefootBag.
 */
using System;

namespace Archmage
{
    [Serializable()]
    public class TanglefootBag : Gear
    {
        public TanglefootBag() : base()
        {
            // This class never assigns durationOfEffectRange, so the numbers come from whatever
            // Gear's constructor leaves there, and this line throws if that is null.
            itemSpecificText = String.Format("Entangles creature for {0}-{1} rounds\nPrevents flying for rest of combat.", durationOfEffectRange.min, durationOfEffectRange.max);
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
                rowType = typeof(TanglefootBag.DataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                TanglefootBag tanglefootBag = new TanglefootBag();
                this.SetBaseItem(tanglefootBag);
                return tanglefootBag;
            }
        }
    }
}
