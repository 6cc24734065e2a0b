/*
 * Represents a letter item from a character that carries a title, contents, a gifts inventory and
 * the author. Create builds letters, with the text stored in helpText and the author's name in
 * creator. Saving stores title and contents directly and the gifts and author as row ids. Extract
 * restores the strings, and FillReference resolves the two ids back into objects.
 */
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class Letter : Item
    {
		public string title;
		public string contents;
		public Inventory gifts;
		public Character author;

		/// <summary>
		/// Do not call this function directly.
		/// </summary>
		public Letter()
		{
		}

        public static Letter Create(string text, Character author, string customTitle="")
        {
			// Uses customTitle when IsContent is true, and "Letter from" plus the author's first
			// name otherwise; author is read without a null check.
			return new Letter()
			{
				gifts = new Inventory(),
				name = customTitle.IsContent() ? customTitle : "Letter from " + author.FirstName,
				id = Game.Instance.GetNextId().ToString(),
				helpText = text,
				creator = author.FullName,
				createdDate = Game.Instance.Now,
				author = author,
			};
		}

        protected override void UseInternal(System.Random random = null)
        {
            // Using a letter only shows this notice.
            Game.Instance.Notice("It doesn't do anything.");
        }

        public override ulong CreateDataRow()
        {
			if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

			DataRow data = new DataRow();
			GameSaveSystem.SaveRow(data, this);
			data.SetBaseItemRow(this);
			data.title = title;
			data.contents = contents;
			// A null gifts inventory or author is saved as id 0.
			data.giftsID = gifts?.CreateDataRow() ?? 0;
			data.authorID = author?.CreateDataRow() ?? 0;
			return data.id;
		}

		public override void FillReference(BaseDataRow row)
		{
			base.FillReference(row);
			DataRow data = row as DataRow;
			// Runs after Extract, so the gifts and author objects from the same save are already
			// loaded when their ids are looked up.
			gifts = GameSaveSystem.GetById(data.giftsID) as Inventory;
			author = GameSaveSystem.GetById(data.authorID) as Character;
		}

		public class DataRow : Item.ItemDataRow
		{
			public string title;
			public string contents;
			public ulong giftsID;
			public ulong authorID;

			public DataRow() : base()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(DataRow).ToString();
			}

			public override ISaveable Extract()
			{
				Letter loadedItem = new Letter();
				SetBaseItem(loadedItem);
				// Only the two strings are copied here; gifts and author wait for FillReference.
				loadedItem.title = title;
				loadedItem.contents = contents;
				return loadedItem;
			}
		}
    }
}
