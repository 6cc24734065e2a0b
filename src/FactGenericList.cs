/*
 * Fact list whose entries are chosen from a stored list of default options, one entry per
 * generation. Removing the last entry removes the whole fact from the source. CreateDataRow saves
 * the options alongside a parallel flag list that marks which entries are saved objects stored by
 * row id; Extract reads the two lists back by index to rebuild the options.
 */
using Defiance;
using Defiance.SaveSystem;
using System;
using System.Collections.Generic;

namespace Archmage
{
    public class FactGenericList<T> : BaseFactList<T>
    {
        /// <summary>
        /// Holds the list given to the constructor by reference, so later changes to that list, or
        /// the Clear in ResetDataInternalFactList, are seen on both sides.
        /// </summary>
        public List<T> defaultOptions = new List<T>();

        public FactGenericList()
        {
        }

        public FactGenericList(T defaultValue)
        {
            defaultOptions = new List<T>() { defaultValue };
        }

        public FactGenericList(List<T> defaultOptions)
        {
            this.defaultOptions = defaultOptions;
        }

        public override object Generate(Random random, IFactable source)
        {
            // A null or empty option list gives default(T) instead of calling ChooseOne.
            return (defaultOptions == null || defaultOptions.IsEmpty()) ? default(T) : defaultOptions.ChooseOne(random);
        }

        public override int GenerateCount(Random random, IFactable source)
        {
            // Exactly one entry is generated for every source.
            return 1;
        }

        public override void Remove(IFactable source, T element)
        {
            base.Remove(source, element);
            // Once the last element is gone the fact is removed from the source entirely, so a
            // one-entry list becomes absent rather than an empty list.
            if (GetTotal(source) <= 0)
            {
                Remove(source);
            }
        }

        protected override void ResetDataInternalFactList()
        {
            defaultOptions.Clear();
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
                // defaultOptions and isReference are filled in step, so index i in both describes
                // the same option.
                row.defaultOptions = new List<object>();
                row.isReference = new List<bool>();
                if (defaultOptions != null)
                {
                    foreach (T value in defaultOptions)
                    {
                        // An ISaveable option is written as its own row id with a true flag; any
                        // other value is stored as itself with a false flag.
                        var saveable = value as ISaveable;
                        if (saveable != null)
                        {
                            row.defaultOptions.Add(saveable?.CreateDataRow() ?? 0);
                            row.isReference.Add(true);
                        }
                        else
                        {
                            row.defaultOptions.Add(value);
                            row.isReference.Add(false);
                        }
                    }
                }
                return row.id;
            }
        }

        public class DataRow : BaseFactListDataRow
        {
            public List<object> defaultOptions;
            public List<bool> isReference;

            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                var factList = new FactGenericList<T>();
                SetBaseFactList(factList);
                // The list is rebuilt from scratch; a row whose defaultOptions is null gives an
                // empty option list.
                factList.defaultOptions = new List<T>();
                if (defaultOptions != null)
                {
                    for (int i = 0; i < defaultOptions.Count; i++)
                    {
                        // A flagged entry holds a row id, for example 42, which is unboxed to
                        // ulong and resolved with GetById(42) before the cast through object to T.
                        if (isReference[i])
                        {
                            var saveable = GameSaveSystem.GetById((ulong)defaultOptions[i]);
                            factList.defaultOptions.Add((T)(object)saveable);
                        }
                        else
                        {
                            // Unflagged entries were stored as plain values and are cast straight
                            // back to T.
                            factList.defaultOptions.Add((T)defaultOptions[i]);
                        }
                    }
                }
                return factList;
            }
        }
    }
}
