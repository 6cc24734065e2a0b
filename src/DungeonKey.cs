/*
 * Defines a key tied to one door by its id, labelled with a colour and the dungeon name and level.
 * Name and description are not saved. InitStats rebuilds them from the colour and level fields,
 * both on creation and after Extract copies those fields back from the row. GetKeyColors offers
 * the colour names available for keys.
 */
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
	public class DungeonKey : Item
	{
		public ulong doorID;
		public string color;
		public string dungeonName;
		public int dungeonLevel;

		public DungeonKey()
		{
			// Gives each key a fresh id from the game's counter.
			id = Game.Instance.GetNextId().ToString();	
		}

		public DungeonKey(DoorSharedData door, string color, string dungeonName, int dungeonLevel) : this()
		{
			// this() has already assigned an id, and this line replaces it with another from the
			// counter.
			id = Game.Instance.GetNextId().ToString();	
			this.doorID = door.id;
			this.color = color;
			this.dungeonName = dungeonName;
			this.dungeonLevel = dungeonLevel;
			InitStats();
		}

		protected void InitStats()
		{
			name = color + " Key";
			// dungeonLevel is zero-based: level 0 is passed as 1 to AddSuffixToNumber, so the text
			// names the first level.
			itemSpecificText = string.Format("Used to open a {0} Door on the {1} level of the {2}.", color, (dungeonLevel+1).AddSuffixToNumber(), dungeonName);
		}

		public static List<string> GetKeyColors()
		{
			// A new list is built on every call, so callers may change it freely; it holds 23
			// colours.
			return new List<string>() { "Blue", "Red", "Green", "Black" , "White", "Silver", "Gold", "Onyx", "Bronze", "Copper", "Rust", "Navy", "Ash", "Yellow", "Orange", "Crimson", "Steel", "Iron", "Ochre", "Scarlet", "Maroon", "Walnut", "Hickory" };
		}

		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

			DataRow data = new DataRow();
			GameSaveSystem.SaveRow(data, this);
			data.SetBaseItemRow(this);
			data.doorID = doorID;
			data.color = color;
			data.dungeonName = dungeonName;
			data.dungeonLevel = dungeonLevel;
			return data.id;
		}
		public class DataRow : Item.ItemDataRow
		{
            public ulong doorID;
            public string color;
            public string dungeonName;
            public int dungeonLevel;
            public DataRow() : base()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(DataRow).ToString();
			}

			public override ISaveable Extract()
			{
				DungeonKey loadedItem = new DungeonKey();
				SetBaseItem(loadedItem);
				loadedItem.doorID = doorID;
				loadedItem.color = color;
				loadedItem.dungeonName = dungeonName;
				loadedItem.dungeonLevel = dungeonLevel;
				// Must run after the fields are copied, or the name and text would be built from
				// null and zero values.
				loadedItem.InitStats();
				return loadedItem;
			}
		}
	}
}
