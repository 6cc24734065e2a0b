/*
 * Defines a unique hatchet tool with a fixed id and no break chance. Using it only reminds the
 * player to keep it in the inventory. Its public bonus fields start at zero or false, and
 * subclasses such as EngravedHatchet override them in their own constructors.
 */
using System;
using Defiance.SaveSystem;

namespace Archmage
{
	public class Hatchet : Gear
	{
		/// <summary>
		/// Stays 0 for the plain hatchet; EngravedHatchet sets it to 30.
		/// </summary>
		public float chanceForBonusResources = 0;
		public bool reduceCollectionTime;

		public Hatchet()
		{
			breakChance = 0;
			baseValue = 50;
			name = "Hatchet";
			icon = "hatchet";
			unique = true;
			helpText = "Necessary for harvesting certain resources.";
			// A fixed id for the plain hatchet; subclasses replace it.
			id = "HATCHET";
        }
        protected override string GetDesignDataName()
        {
            return "Hatchet";
        }
        protected override void UseInternal(Random random = null)
		{
			// Shows a notice and does nothing else.
			Game.Instance.Notice("Keep this in your inventory to enable harvesting of wood.");
		}

        public override ulong CreateDataRow()
        {
			if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

			HatchetDataRow data = new HatchetDataRow();
			GameSaveSystem.SaveRow(data, this);
			data.SetBaseItemRow(this);
			return data.id;
		}

		public class HatchetDataRow : Item.ItemDataRow
        {
			public HatchetDataRow() : base()
            {
				id = GameSaveSystem.GetNextId();
				rowType = typeof(HatchetDataRow).ToString();
			}

			public override ISaveable Extract()
			{
				Hatchet loadedItem = new Hatchet();
				SetBaseItem(loadedItem);
				return loadedItem;
			}
		}
	}
}
