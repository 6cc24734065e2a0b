using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    /// <summary>
    /// A letter item from a character, which may carry gifts.
    /// </summary>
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

        /// <summary>
        /// Use this instead of the constructor; author must not be null.
        /// </summary>
        public static Letter Create(string text, Character author, string customTitle="")
        {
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
            Game.Instance.Notice("It doesn't do anything.");
        }

        public override ulong CreateDataRow()
        {
			if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

			DataRow data = new DataRow();
			GameSaveSystem.SaveRow(data, this);
			// Only base item fields are saved; title, contents, gifts and author are not written
			// to the row.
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
				Letter loadedItem = new Letter();
				SetBaseItem(loadedItem);
				return loadedItem;
			}
		}
    }
}
