/*
 * Defines a fixed food item whose constructor sets its stats, icon, id and text, whose design data
 * name is overridden, and whose nested DataRow saves it and builds a fresh instance from the row
 * on load.
 */
using UnityEngine;
using Defiance.SaveSystem;

namespace Archmage
{
	public class OdorlessRations : Food
	{
		public OdorlessRations()
		{
			baseFoodstuffs = 1;
			baseValue = 110;
			nourishment = 40;
			wellbeing = 0;
			icon = "rationsOdorless";
			id = "ITEMODORLESSRATIONS";
			name = "Odorless Rations Good";
			flavorText = "Salted meat, dried fruit, grains, and cheese. Travels well; tastes not terrible.";
		}

		protected override string GetDesignDataName()
		{
			// Whatever reads the design data name through this override gets the TrailRations key.
			return "TrailRations";
		}

		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
				return GameSaveSystem.visitedObjects[this];

			DataRow dataRow = new DataRow();
			GameSaveSystem.SaveRow(dataRow, this);
			dataRow.SetBaseItemRow(this);
			return dataRow.id;
		}

		public class DataRow : Food.FoodDataRow
		{
			public DataRow()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(DataRow).ToString();
			}

			public override ISaveable Extract()
			{
				OdorlessRations foodstuff = new OdorlessRations();
				SetBaseItem(foodstuff);
				return foodstuff;
			}
		}
	}
}
