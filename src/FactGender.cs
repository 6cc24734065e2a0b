/*
 * Fact that assigns a character's gender, with a nested row type that saves the fact and restores
 * a new instance on load. When the character has a spouse whose gender is known, Generate returns
 * the opposite of it; otherwise it rolls the male odds from Constants.
 */
using Defiance;
using Defiance.SaveSystem;
using System;

namespace Archmage
{
    public class FactGender<T> : BaseFact<T>
    {
        public override object Generate(Random random, IFactable source)
        {
            //if married, gender is opposite of spouse...for now!
            GenderData result;
            // HasSpouse().ThatHas(Facts.gender).ThenGet succeeds only when a spouse exists and
            // that spouse has a gender fact, and it puts that gender in result.
            if ((source as Character).HasSpouse().ThatHas(Facts.gender).ThenGet(out result))
            {
                // GenderData is built from the negation of the spouse's value, giving the opposite
                // gender.
                return new GenderData(!result);
            }

            // Without a spouse gender the result comes from rolling Constants.OddsMale.
            return new GenderData(Constants.OddsMale.Roll(random));
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            else
            {
                var row = new DataRow();
                GameSaveSystem.SaveRow(row, this);
                row.SetBaseFactRow(this);
                return row.id;
            }
        }

        public class DataRow : BaseFactDataRow
        {
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                return new FactGender<T>();
            }
        }
    }
}
