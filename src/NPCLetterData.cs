/*
 * Describes a letter an NPC sends on a given date, with optional gift items. CreateDataRow stores
 * the title and text inline and stores the character, date and gifts as row ids. On load, Extract
 * restores only the title and text. FillReference then looks up the referenced objects by id, so
 * it must run after those objects exist.
 */
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;
using Newtonsoft.Json;
using UnityEngine;

namespace Archmage
{
	public class NPCLetterData : ISaveable
	{
		public Character character;
        public string title;
		public string text;
		public WorldDate dateToSend;
		public List<Item> gifts = new List<Item>();

		public NPCLetterData()
		{

		}

		public NPCLetterData(Character character, string title, string text, WorldDate dateToSend)
		{
			this.character = character;
            this.title = title;
			this.text = text;
			this.dateToSend = dateToSend;
			this.gifts = new List<Item>();
		}

		public virtual ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				return GameSaveSystem.visitedObjects[this];
			}

			DataRow row = new DataRow();
			GameSaveSystem.SaveRow(row, this);

			// A null character or date is stored as id 0.
			row.characterID = character?.CreateDataRow() ?? 0;
			row.dateToSendID = dateToSend?.CreateDataRow() ?? 0;
            row.gifts.ToID(gifts);
            row.title = title;
			row.text = text;

			return row.id;
		}

		public virtual void FillReference(BaseDataRow row)
		{
			DataRow data = row as DataRow;

			// Character
			character = GameSaveSystem.GetById(data.characterID) as Character;

			// Date
			dateToSend = GameSaveSystem.GetById(data.dateToSendID) as WorldDate;

			// Gifts
			gifts.ToReferencedObject(data.gifts);
		}

		public class DataRow : BaseDataRow
		{
			public ulong characterID;
			public ulong dateToSendID;
            public string title;
			public string text;
			public List<ulong> gifts = new List<ulong>();

			public DataRow()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(DataRow).ToString();
			}

			public override ISaveable Extract()
			{
				// gifts keeps the empty list from the field initializer, and FillReference fills
				// it later.
				return new NPCLetterData
				{
					title = title,
					text = text,
				};
			}
		}
	}
}
