/*
 * Defines throwable fire gear whose description uses the duration range inherited from Gear. With
 * the default range of 2 to 3, the text reads "Makes ground burn for 2-3 rounds." Save rows hold
 * only the shared item fields.
 */
using Defiance.SaveSystem;

namespace Archmage
{
	public class LiquidFire : Gear
	{
		public LiquidFire() : base()
		{
			// base() must run first so that durationOfEffectRange is set before it is read here.
			itemSpecificText = string.Format("Makes ground burn for {0}-{1} rounds.", durationOfEffectRange.min, durationOfEffectRange.max);
		}

        public override ulong CreateDataRow()
        {
			if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

			DataRow data = new DataRow();
			GameSaveSystem.SaveRow(data, this);
			data.SetBaseItemRow(this);
			return data.id;
        }
        public class DataRow : Item.ItemDataRow
        {
            public DataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
				LiquidFire loadedItem = new LiquidFire();
				SetBaseItem(loadedItem);
				return loadedItem;
            }
        }
    }
}
