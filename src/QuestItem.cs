/*
 * Models a quest item, such as a letter or a parcel, tied to a recipient Character and optionally
 * to a Household. Callers set its text with one of the SetDescription overloads and its icon with
 * SetType. Saving stores the two links as row ids, and loading rebuilds a blank item that
 * FillReference relinks.
 */
using Archmage;
using System;

namespace Archmage
{
    [Serializable()]
    public class QuestItem : Item
    {
        public Household familyOwner;
        public Character recipient;
        /// <summary>
        /// Every instance takes its own id from Game's counter, including the instances built by
        /// Extract.
        /// </summary>
        public QuestItem() : base()
        {
            this.id = Game.Instance.GetNextId().ToString();
        }

        override protected void UseInternal(Random random = null)
        {
            Game.Instance.Notice("It doesn't do anything.", false);
        }

        /// <summary>
        /// Sets recipient and name and writes "Addressed to &lt;full name&gt; in &lt;town
        /// name&gt;"; both t and n must be non-null.
        /// </summary>
        public void SetDescription(Town t, Character n, string _name)
        {
            recipient = n;
            name = _name;
            itemSpecificText = String.Format("Addressed to {0} in {1}", n.FullName, t.name);
        }

        /// <summary>
        /// Replaces only the text; the recipient and name stay as they were.
        /// </summary>
        public void SetDescription(string text)
        {
            itemSpecificText = text;
        }

        /// <summary>
        /// Starts from "letter" and lets the matching check override it. Letter, and any value not
        /// listed, keep the letter icon; Box, for example, ends as "box".
        /// </summary>
        public void SetType(type type)
        {
            icon = "letter";
            // global::Archmage.QuestItem.type names the nested enum, kept apart from the parameter
            // that shares its name.
            if (type == global::Archmage.QuestItem.type.Book)
            {
                icon = "book";
            }

            if (type == global::Archmage.QuestItem.type.Bottle)
            {
                icon = "bottle";
            }
            if (type == global::Archmage.QuestItem.type.Box)
            {
                icon = "box";
            }
            if (type == global::Archmage.QuestItem.type.Trinket)
            {
                icon = "trinket";
            }

        }

        override public UInt64 CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            DataRow dataRow = new DataRow();
            GameSaveSystem.SaveRow(dataRow, this);
            dataRow.SetBaseItemRow(this);
            // Each missing link is stored as 0; each present one writes or reuses its own row.
            dataRow.familyOwnerId = familyOwner == null ? 0 : familyOwner.CreateDataRow();
            dataRow.recipientId = recipient == null ? 0 : recipient.CreateDataRow();
            return dataRow.id;
        }

        override public void FillReference(Defiance.SaveSystem.BaseDataRow row)
        {
            base.FillReference(row);
            // The as casts give null, not an exception, when the row or the resolved object has
            // another type.
            DataRow data = row as DataRow;
            familyOwner = GameSaveSystem.GetById(data.familyOwnerId) as Household;
            recipient = GameSaveSystem.GetById(data.recipientId) as Character;
        }

        new public class DataRow : Item.ItemDataRow
        {
            public UInt64 familyOwnerId;
            public UInt64 recipientId;
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(QuestItem.DataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                QuestItem questItem = new QuestItem();
                this.SetBaseItem(questItem);
                return questItem;
            }
        }

        public enum type
        {
            Bottle,
            Box,
            Trinket,
            Letter,
            Book
        }
    }
}
