/*
 * Defines a gem that, used outside combat, dispels every dispellable buff on the player. Save rows
 * hold only the shared item fields.
 */
using System;
using Defiance.SaveSystem;

namespace Archmage
{
	public class DispelGem : Gear
	{
		public DispelGem()
		{
			useEffect = 75;
			itemSpecificText = "Removes all buffs on those affected.";
		}

		protected override void UseInternal(Random random = null)
		{
			// Inside combat the call does nothing here.
			if (!Game.IsInCombat)
				Game.Instance.player.buffs.DispelAllDispellableBuffs();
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
				DispelGem loadedItem = new DispelGem();
				SetBaseItem(loadedItem);
				return loadedItem;
			}
		}
	}
}
