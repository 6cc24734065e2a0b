/*
 * Describes a letter the player sends: a title, the knowledge and character it concerns, an
 * inventory, an item value and the send date. The four references are written as row ids, with 0
 * for null. Extract restores the title and item value. FillReference resolves the references once
 * the objects they point to have been loaded.
 */
using Defiance;
using Defiance.SaveSystem;
using Newtonsoft.Json;
using UnityEngine;

namespace Archmage
{
    public class PlayerLetterData : ISaveable
    {
        public string title;
		public Knowledge knowledge;
		public Character character;
		public WorldDate dateSent;
		public Inventory inventory;
        public int itemValue;

		public PlayerLetterData()
		{

		}

		public PlayerLetterData(string title, Knowledge knowledge, Character character, int itemValue)
		{
            this.title = title;
			this.knowledge = knowledge;
			this.character = character;
			// The send date is the game time when the letter is constructed, not when it is saved.
			this.dateSent = Game.Instance.Now;
            this.itemValue = itemValue;
		}

		public virtual ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				return GameSaveSystem.visitedObjects[this];
			}

			DataRow row = new DataRow();
			GameSaveSystem.SaveRow(row, this);

			// No constructor sets inventory, so it is saved as id 0 unless it was assigned before
			// saving.
			row.inventoryID = inventory?.CreateDataRow() ?? 0;
			row.knowledgeID = knowledge?.CreateDataRow() ?? 0;
			row.characterID = character?.CreateDataRow() ?? 0;
			row.dateSentID = dateSent?.CreateDataRow() ?? 0;
			
            row.title = title;
            row.itemValue = itemValue;

			return row.id;
		}

		public virtual void FillReference(BaseDataRow row)
		{
			DataRow data = row as DataRow;

			// Inventory
			inventory = GameSaveSystem.GetById(data.inventoryID) as Inventory;

			// Knowledge
			knowledge = GameSaveSystem.GetById(data.knowledgeID) as Knowledge;

			// Character
			character = GameSaveSystem.GetById(data.characterID) as Character;
            
            // Date
			dateSent = GameSaveSystem.GetById(data.dateSentID) as WorldDate;
		}

		public class DataRow : BaseDataRow
		{
			public ulong inventoryID;
			public ulong knowledgeID;
			public ulong characterID;
			public ulong dateSentID;
            public string title;
			public int itemValue;

			public DataRow()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(DataRow).ToString();
			}

			public override ISaveable Extract()
			{
				// Only the plain fields are restored here; FillReference fills in the four
				// references.
				return new PlayerLetterData
				{
                    title = title,
                    itemValue = itemValue,
				};
			}
		}
    }
}
