/*
 * Wraps a Gem as an inventory item, taking its name, value and icon from the gem. The description
 * shows the gem's power when the gem is imbued, and a help text warning when no gem is attached.
 * On load, Extract builds an empty item, and FillReference then resolves the saved gem id and
 * reruns Initialize so the icon matches.
 */
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class GemItem : Item
	{
		public Gem gem;

		public GemItem()
		{
		}

		public GemItem(Gem gemPassed)
		{
			gem = gemPassed;
			name = gem.name.ToTitleCase();
			baseValue = gem.baseValue;
			genericTerm = "gem";
			id = Game.Instance.GetNextId().ToString();

			Initialize();
		}

		/// <summary>
		/// Sets the icon from the gem's name, for example "gems/" followed by the name; it does
		/// nothing while gem is null.
		/// </summary>
		public void Initialize()
		{
			if (gem != null)
				icon = "gems/" + gem.name;
		}

		protected override void RefreshDescriptionState()
		{
			if (gem != null && gem.imbued)
			{
				itemSpecificText = Tag.Good(string.Format("Imbued with {0} Power", gem.power)) + ".";
			}
			else if (gem == null)
			{
				// Only the help text changes here; itemSpecificText is left as it was.
				helpText = "ERROR: Null Gem. Get rid of this item!";
			}
		}

		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

			DataRow data = new DataRow();
			GameSaveSystem.SaveRow(data, this);
			data.SetBaseItemRow(this);
			// A missing gem is saved as id 0.
			data.gemId = gem?.CreateDataRow() ?? 0;
			return data.id;
		}

		public override void FillReference(BaseDataRow row)
		{
			base.FillReference(row);
			DataRow data = row as DataRow;
			gem = GameSaveSystem.GetById(data.gemId) as Gem;
			// Initialize must run again because the call in Extract happened before the gem was
			// resolved.
			Initialize();
		}
		public class DataRow : Item.ItemDataRow
		{
			public ulong gemId;
			public DataRow() : base()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(GemItem.DataRow).ToString();
			}

			public override ISaveable Extract()
			{
				GemItem loadedItem = new GemItem();
				SetBaseItem(loadedItem);
				loadedItem.Initialize();
				return loadedItem;
			}
		}
	}
}
