/*
 * Medium painting item that reports the Art legacy stat id, with a save row: CreateDataRow reuses
 * an id from visitedObjects or builds a new row, and Extract rebuilds a PaintingMedium.
 */
using Defiance;

namespace Archmage
{
	using Legacy;

	public class PaintingMedium : Item
	{
		protected override string? GetLegacyStatId() => ItemLegacyStatProvider.Id.Art;

		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				return GameSaveSystem.visitedObjects[this];
			}

			var dataObject = new DataRow();

			GameSaveSystem.SaveRow(dataObject, this);
			dataObject.SetBaseItemRow(item: this);

			return dataObject.id;
		}

		public class DataRow : ItemDataRow
		{
			public DataRow() : base()
			{
				this.id = GameSaveSystem.GetNextId();
				// This resolves to Archmage.PaintingMedium+DataRow, so it stays distinct from the
				// other nested DataRow classes.
				this.rowType = typeof(DataRow).ToString();
			}

			public override Defiance.SaveSystem.ISaveable Extract()
			{
				var baseObject = new PaintingMedium();

				SetBaseItem(baseObject);

				return baseObject;
			}
		}
	}
}
