/*
 * Defines a map item that reveals every area of one dungeon when used and then broadcasts
 * DungeonMapUsed. The dungeon is saved as its integer id. Extract makes an empty map, and
 * FillReference resolves the id back through Dungeons.GetDungeonById.
 */
using Defiance.SaveSystem;

namespace Archmage
{
	public class DungeonMap : Item
	{
		public Dungeon dungeon;

		/// <summary>
		/// Used only by Extract, where no dungeon exists yet; FillReference fills it afterwards.
		/// </summary>
		[ForSerializationOnly]
		private DungeonMap()
		{
		}

		public DungeonMap(Dungeon _dungeon)
		{
			dungeon = _dungeon;
			id = Game.Instance.GetNextId().ToString();	
			itemSpecificText = string.Format("This map reveals all areas in the {0}.", dungeon.name);
		}

		protected override void UseInternal(System.Random random = null)
		{
			// Needs a non-null dungeon.
			dungeon.RevealDungeonMap();
			Messenger.Broadcast(Events.DungeonMapUsed);
		}

		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

			DataRow data = new DataRow();
			GameSaveSystem.SaveRow(data, this);
			data.SetBaseItemRow(this);
			// This saves the id of the map's own dungeon.
			if (dungeon != null)
				data.dungeonId = dungeon.id;
			return data.id;
		}

        public override void FillReference(BaseDataRow row)
        {
            base.FillReference(row);
			DataRow data = (DataRow)row;
			// When no dungeon was saved, dungeonId stays at its default of 0 and that value is
			// looked up.
			dungeon = Dungeons.GetDungeonById(data.dungeonId);
		}
        public class DataRow : Item.ItemDataRow
		{
            public int dungeonId;
            public DataRow() : base()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(DataRow).ToString();
			}

			public override ISaveable Extract()
			{
				DungeonMap loadedItem = new DungeonMap();
				SetBaseItem(loadedItem);
				return loadedItem;
			}
		}
	}
}
