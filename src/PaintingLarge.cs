/*
 * Large painting item that reports the Art legacy stat id, with a save row: CreateDataRow reuses
 * an id from visitedObjects or builds a new row, and Extract rebuilds a PaintingLarge.
 */
using Defiance;

namespace Archmage
{
	using Legacy;

	public class PaintingLarge : Item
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
				// This resolves to Archmage.PaintingLarge+DataRow, unique among the same-named row
				// classes.
				this.rowType = typeof(DataRow).ToString();
			}

			public override Defiance.SaveSystem.ISaveable Extract()
			{
				var baseObject = new PaintingLarge();

				SetBaseItem(baseObject);

				return baseObject;
			}
		}
	}
}
