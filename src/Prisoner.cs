/*
 * Wraps a captured Character as an inventory item whose value comes from the character's race and
 * whose use starts an interrogation encounter. The two-argument constructor links the character,
 * clears its captor fact, then names and prices the item. The parameterless constructor serves
 * loading, where character stays null until FillReference resolves the saved character id. The
 * description and the grind result both read character.Race, so they need that link in place.
 */
using System;
using System.Collections.Generic;
using Archmage;
using UnityEngine;

namespace Archmage
{
    [Serializable()]
    public class Prisoner : Gear
    {
        public Character character;
        public Prisoner() : base()
        {
        }
        /// <summary>
        /// c must be non-null, because it is dereferenced at once and again in Init.
        /// </summary>
        public Prisoner(System.Random random, Character c) : base()
        {
            this.character = c;
            c.Set(Facts.captor, null);
            this.Init(random);
        }

        /// <summary>
        /// Must run after character is set, because the name and the value both come from it. The
        /// id is "Prisoner" followed by Game's next id.
        /// </summary>
        private void Init(System.Random random)
        {
            this.name = "Prisoner " + this.character.FullName;
            this.id = "Prisoner" + Game.Instance.GetNextId();
            int min = this.character.Race.slaveValueMin;
            int max = this.character.Race.slaveValueMax;
            // The value is drawn with the given random source between the race's slaveValueMin and
            // slaveValueMax.
            this.baseValue = Defiance.utility.RandomRange(random, min, max, 50); //Default value for primary prisoner class is easily modifiable by subclasses.
        }

        override protected void UseInternal(System.Random random = null)
        {
            Game.Instance.RunEncounter(new EncounterInterrogate(this));
        }

        /// <summary>
        /// Rebuilds itemSpecificText from the race and the interrogated fact. For example, a
        /// non-human prisoner whose race has the plural name "Orcs" and who is not yet interrogated
        /// gets two lines: "One of the Orcs" and a highlighted "Pending interrogation". A human
        /// prisoner gets only the status line.
        /// </summary>
        override protected void RefreshDescriptionState()
        {
            try
            {
                List<string> descriptionList = new List<string>();

                if (character.Race.type != RaceType.Human)
                {
                    descriptionList.Add("One of the " + character.Race.namePlural);
                }

                descriptionList.Add(character.Get(Facts.interrogated) ? "Already interrogated" : Tag.Highlight("Pending interrogation"));

                itemSpecificText = string.Join("\n", descriptionList);
            }
            catch (Exception e)
            {
                // This logging reads character.Race again, guarding against a missing character or race.
                Debug.Log(string.Format("ERROR: Null reference processing prisoner in the inventory.\nName:{0}\n{1}\\{2}\\{3}\n{4}\n{5}\n{6}\n{7}\n\nError: {8}", GetName(), character, character?.Race, character?.Race?.name, character?.Get(Facts.interrogated), GetHelpText(), GetGoldValue(), GetFlavorText(), e.ToString()));
                // Any exception leaves a visible error text in place of the description instead of
                // escaping the refresh.
                itemSpecificText = Tag.Bad("Error getting description");
            }
        }

        /// <summary>
        /// Grinding yields a single item, the meat type of the prisoner's race; a prisoner with no
        /// character throws here.
        /// </summary>
        override public List<Item> GrindsInto()
        {
            return new List<Item>() { character.Race.MeatType() };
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
            // A missing character is stored as id 0. Otherwise the character writes or reuses its
            // own row, and that row's id is kept.
            dataRow.character = character == null ? 0 : character.CreateDataRow();
            return dataRow.id;
        }

        /// <summary>
        /// Restores the character link after the base fields are filled. The hard cast throws if
        /// the saved id resolves to something other than a Character.
        /// </summary>
        override public void FillReference(Defiance.SaveSystem.BaseDataRow row)
        {
            base.FillReference(row);
            DataRow data = (DataRow)row;
            character = (Character)GameSaveSystem.GetById(data.character);
        }

        new public class DataRow : Item.ItemDataRow
        {
            /// <summary>
            /// Id of the prisoner's character row, or 0 when there is none.
            /// </summary>
            public UInt64 character;
            public UInt64 enemy;
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(Prisoner.DataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                Prisoner prisoner = new Prisoner();
                this.SetBaseItem(prisoner);
                return prisoner;
            }
        }

    }
}
