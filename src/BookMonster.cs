/*
 * A monster-lore book tied to a randomly chosen primary monster race, describing a percentage
 * damage bonus against it. The race is saved as an id in DataRow and resolved in FillReference,
 * while Extract restores only the common book fields.
 */
using System;
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
	public class BookMonster : Book
	{
		public Race monster;

		protected override void FillBookDetailsInternal()
		{
			this.monster = Race.GetRandomPrimaryMonsterInWorld(utility.random);
			// effect is the d3 roll times 5, so a roll of 2 gives 10, and the type description
			// then reads "<race> Lore +10% Damage".
			this.effect = utility.d3(utility.random) * 5f;
			this.baseValue = utility.RandomRange(utility.random, 150, 200, 100);
		}

		/// <summary>
		/// The topic words cover bodies, beasts and combat. The race's plural name is added as one
		/// more candidate only when a race was chosen, so it appears in some titles but not others.
		/// </summary>
		public override string GenerateTitle()
		{
			//generate book title
			List<string> t1 = GetStandardTitlePrefixes();
			List<string> t2 = new List<string>();
			t2.Add("Humanoids");
			t2.Add("Beasts");
			t2.Add("Nature");
			t2.Add("the Body");
            t2.Add("Anatomy");
			t2.Add("Physique");
			t2.Add("Corpses");
			t2.Add("Blood");
			t2.Add("Hearts");
			t2.Add("Wildlife");
			t2.Add("Fauna");
			t2.Add("Arms");
			t2.Add("Mixed Arms");
			t2.Add("Combat");
			t2.Add("Battle");
			if (monster != null)
			{
				t2.Add(monster.namePlural);
			}
			return string.Format("{0} {1}", utility.ChooseOne(t1), utility.ChooseOne(t2));
		}

		public override string GetTypeDescription()
		{
            // A null monster leaves the race name empty.
            return string.Format("{0} Lore +{1}% Damage", monster?.name.Capitalize(), this.effect);
		}

		public override string GetFeatureDescription()
		{
            // Same numbers as the type description without the Lore wording, and used on the
            // completion card.
            return string.Format("{0} Damage +{1}%", monster?.name.Capitalize(), this.effect);
        }
		public override string TypeAsText() => "Monster Lore";

        public override void FinishBook(bool showEventCard = true)
		{
			base.FinishBook(showEventCard: showEventCard);
		}

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) { return GameSaveSystem.visitedObjects[this]; }
            BookMonster.DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseItemRow(this);
            // A null race is saved as 0.
            row.monsterId = monster != null ? monster.CreateDataRow() : 0;
            return row.id;
        }

        public override void FillReference(BaseDataRow row)
        {
            base.FillReference(row);
            BookMonster.DataRow data = row as BookMonster.DataRow;
            this.monster = GameSaveSystem.GetById(data.monsterId) as Race;
        }

        [global::System.Serializable]
        public class DataRow : Book.BookDataRow
        {
            public ulong monsterId = default;

            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(BookMonster.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                BookMonster obj = new BookMonster();
                SetBaseItem(obj);
                return obj;
            }
        }
    }
}
