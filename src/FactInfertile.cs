/*
 * Fact deciding whether a character is infertile: a roll against Constants.OddsInfertility comes
 * first, and a female character older than her menopause fact value is also infertile. A nested
 * row type saves the fact and restores a new instance on load.
 */
using Defiance;
using Defiance.SaveSystem;
using System;

namespace Archmage
{
    public class FactInfertile<T> : BaseFact<T>
    {
        public override object Generate(Random random, IFactable source)
        {
            // A successful roll settles it at once, whatever the character's sex or age.
            if (Constants.OddsInfertility.Roll(random))
            {
                return true;
            }
            Character c = source as Character;
            // The menopause value is read for every character but used only for females; for
            // example a woman aged 52 with a menopause of 50 is infertile.
            bool isTooOld = c.GetAge() > source.Get(Facts.menopause);
            if (c.IsFemale && isTooOld)
            {
                return true;
            }
            // Males and younger females that pass the roll are fertile.
            return false;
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
                return new FactInfertile<T>();
            }
        }
    }
}
