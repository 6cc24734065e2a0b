/*
 * Fact list that fills a character's children with randomly generated NPCs and writes itself to
 * the save system as a data row. GenerateCount decides how many children to make and Generate
 * builds each one. CreateDataRow and the nested DataRow carry the list's base data out to a save
 * row, and Extract rebuilds it on load.
 */
using Defiance;
using Defiance.SaveSystem;
using System;

namespace Archmage
{
    public class FactChildren<T> : BaseFactList<T> where T : new()
    {
        public override object Generate(Random random, IFactable source)
        {
            return Character.GenerateRandomNPC(random);
        }

        public override int GenerateCount(Random random, IFactable source)
        {
            // A source with a parents entry but fewer than two parents gets no children; otherwise
            // the count comes from RandomRange(0, 5).
            if (Facts.parents.Have(source) && Facts.parents.GetTotal(source) < 2)
            {
                return 0;
            }

            return random.RandomRange(0, 5);
        }

        public override ulong CreateDataRow()
        {
            // If this object was already written in the current save pass, its existing row id is
            // reused instead of writing a second row.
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

        public class DataRow : BaseFactListDataRow
        {
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                var factList = new FactChildren<T>();
                // Copies the base list fields saved by SetBaseFactRow onto the new instance.
                SetBaseFactList(factList);
                return factList;
            }
        }
    }
}
