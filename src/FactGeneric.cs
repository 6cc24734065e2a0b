/*
 * General-purpose fact whose value is chosen at random from default options, supplied at
 * construction as a single value, a fixed list or a callback that builds the list. Generate asks
 * the callback for the current options each time and picks one. The save row does not carry the
 * callback, so a loaded fact is the parameterless form with no options.
 */
using Defiance;
using Defiance.SaveSystem;
using System;
using System.Collections.Generic;

namespace Archmage
{
    public class FactGeneric<T> : BaseFact<T>
    {
        /// <summary>
        /// Invoked on every Generate, so a callback-based option list can differ between calls.
        /// </summary>
        public Func<List<T>> getDefaultOptions;
        /// <summary>
        /// A null callback yields an empty list, which makes Generate return default(T).
        /// </summary>
        private List<T> DefaultOptions => getDefaultOptions?.Invoke() ?? new List<T>();

        public FactGeneric()
        {
        }

        protected override void ResetDataInternal()
        {
            // After a reset Generate returns default(T) until a new callback is assigned.
            getDefaultOptions = null;
        }

        public FactGeneric(T defaultValue)
        {
            // Each call of this callback builds a new one-element list holding defaultValue.
            getDefaultOptions = () => new List<T>() { defaultValue };
        }

        public FactGeneric(List<T> defaultOptions)
        {
            getDefaultOptions = () => defaultOptions;
        }

        public FactGeneric(Func<List<T>> getDefaultOptions)
        {
            this.getDefaultOptions = getDefaultOptions;
        }

        public override object Generate(Random random, IFactable source)
        {
            var options = DefaultOptions;
            // With no options the result is default(T), for example null for a reference type or 0
            // for int; otherwise ChooseOne picks from the list.
            return options.IsEmpty() ? default(T) : options.ChooseOne(random);
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            else
            {
                var row = new FactGenericDataRow();
                GameSaveSystem.SaveRow(row, this);
                row.SetBaseFactRow(this);
                return row.id;
            }
        }


        public class FactGenericDataRow : BaseFactDataRow
        {
            public FactGenericDataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(FactGenericDataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // The parameterless constructor leaves getDefaultOptions null, so the restored
                // fact generates default(T).
                return new FactGeneric<T>();
            }
        }
    }
}
