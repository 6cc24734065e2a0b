/*
 * Fact that builds the family a character was born into: a new Family whose children list starts
 * with the source character. If the character's immediate family already holds a family name, that
 * name moves to this new family. A nested row type saves the fact and restores a new instance on
 * load.
 */
using Defiance.SaveSystem;
using System;

namespace Archmage
{
    public class FactFamilyOfOrigin<T> : BaseFact<T> where T : new()
    {
        public override object Generate(Random random, IFactable source)
        {
            Character you = source as Character;
            Family family = new Family();
            // canExceedCount is passed as true, so the character is added as a child of this
            // family.
            family.Add(Facts.children, you, true);
            string name;
            // The name is removed from the immediate family before it is set here, so after
            // Generate it is held by the family of origin and not by both.
            if (you.Has(Facts.familyImmediate).ThatHas(Facts.familyName).ThenGet(out name))
            {
                you.Get(Facts.familyImmediate).Remove(Facts.familyName);
                family.Set(Facts.familyName, name);
            }
            return family;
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
                return new FactFamilyOfOrigin<T>();
            }
        }
    }
}
