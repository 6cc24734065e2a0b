/*
 * Represents a character's corpse as an item, named after that character and ground down into the
 * character race's meat. Saving writes the character and lair as row ids (0 when absent). On load,
 * Extract rebuilds an empty Body with its description, and FillReference then turns the saved ids
 * back into the Character and Lair objects.
 */
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
	public class Body : Item
	{
		public Character character;
		public Lair lair;
		public string postHandledDescription = "";

		public Body()
		{
		}

		public Body(Character c)
		{
			// The id depends only on the character's full name, so two bodies of characters with
			// the same full name share one id.
			id = "BODY" + c.FullName;
			character = c;
			name = "Body of " + character.FullName;
			if (character.Race.type != RaceType.Human)
				name += ", one of the " + character.Race.namePlural;
		}

		protected override void RefreshDescriptionState()
		{
			itemSpecificText = postHandledDescription;
		}


		public override List<Item> GrindsInto()
		{
			List<Item> returnItems = new List<Item>();
			returnItems.Add(character.Race.MeatType());
			// A roll of 20 on utility.d20 adds a second meat item, so the result holds one or two
			// entries.
			if (utility.d20() == 20)
				returnItems.Add(character.Race.MeatType());

			return returnItems;
		}

		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

			DataRow data = new DataRow();
			GameSaveSystem.SaveRow(data, this);
			data.SetBaseItemRow(this);
			// A null character is saved as id 0 rather than creating a row.
			data.characterId = character?.CreateDataRow() ?? 0;
			data.lairId = lair?.CreateDataRow() ?? 0;
			data.postHandledDescription = postHandledDescription;
			return data.id;
		}

		public override void FillReference(BaseDataRow row)
		{
			base.FillReference(row);
			DataRow data = row as DataRow;
			// Runs after the rows are extracted, so the ids can be resolved into loaded objects;
			// the as-cast leaves the field null if the id gives no Character.
			character = GameSaveSystem.GetById(data.characterId) as Character;
			lair = GameSaveSystem.GetById(data.lairId) as Lair;
		}

		public class DataRow : Item.ItemDataRow
		{
			public ulong characterId;
			public ulong lairId;
			public string postHandledDescription;
			public DataRow() : base()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(DataRow).ToString();
			}

			public override ISaveable Extract()
			{
				// postHandledDescription is saved in the row and copied back here.
				Body loadedItem = new Body();
				loadedItem.postHandledDescription = postHandledDescription;
				SetBaseItem(loadedItem);
				return loadedItem;
			}
		}
	}
}
