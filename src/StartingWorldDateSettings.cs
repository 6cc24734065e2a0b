/*
 * Holds the world's starting date, chosen from a fixed preset table or set directly, and saves and
 * restores it through the game's save system. The date is stored in the save as the id of its own
 * row. On load, Extract restores only the preset, and FillReference then resolves that id back to
 * a WorldDate, so both steps are needed to get a complete object.
 */
using Defiance;
using Defiance.SaveSystem;
using System.Collections.Generic;

namespace Archmage
{
    [System.Serializable]
    public class StartingWorldDateSettings : ISaveable
    {
        public WorldDate StartingWorldDate { get; private set; }
        public StartingWorldDatePreset CurrentPreset { get; private set; }

        /// <summary>
        /// Example: the first WorldDate argument for the Early preset is 504 + 9700 = 10204. Custom
        /// has no entry in this table.
        /// </summary>
        [Design] Dictionary<StartingWorldDatePreset, WorldDate> presetStartingYear = new Dictionary<StartingWorldDatePreset, WorldDate> {
            {StartingWorldDatePreset.Early, new WorldDate(504 + 9700,8,27,12,00) },
            {StartingWorldDatePreset.Mid,new WorldDate(570 + 9700,12,8,16,00)  },
            {StartingWorldDatePreset.Late,new WorldDate(620 + 9700,3,1,9,00)  }
        };

        [ForSerializationOnly]
        StartingWorldDateSettings() { }

        public StartingWorldDateSettings(StartingWorldDatePreset preset)
        {
            SetStartingYearFromPreset(preset);
        }

        public void SetStartingYearFromPreset(StartingWorldDatePreset preset)
        {
            // A preset missing from the table, such as Custom, leaves both properties unchanged.
            if (!presetStartingYear.ContainsKey(preset))
                return;

            CurrentPreset = preset;
            StartingWorldDate = presetStartingYear[preset];
        }

        public void SetStartingWorldDateDirectly(WorldDate worldDate)
        {
            CurrentPreset = StartingWorldDatePreset.Custom;
            StartingWorldDate = worldDate;
        }

        /// <summary>
        /// The data row to store relevant information about an instance.
        /// </summary>        
        public class DataRow : BaseDataRow
        {
            public ulong StartingWorldDate;
            public StartingWorldDatePreset CurrentPreset;

            /// <summary>
            /// Initializes a new data row.
            /// </summary>
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            /// <summary>
            /// Create a new instance of the StartingWorldDateSettings from the data row.
            /// </summary>
            /// <returns>A new StartingWorldDateSettings.</returns>
            public override ISaveable Extract()
            {
                return new StartingWorldDateSettings()
                {
                    CurrentPreset = CurrentPreset,
                };
            }
        }

        public virtual ulong CreateDataRow()
        {
            // Returning the id already recorded for this instance means shared or circular
            // references are saved only once. SaveRow runs before the date row is created, so this
            // instance is registered first.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);

            //Fill in parts
            row.StartingWorldDate = StartingWorldDate?.CreateDataRow() ?? 0U;
            row.CurrentPreset = CurrentPreset;

            return row.id;
        }

        public virtual void FillReference(BaseDataRow row)
        {
            // The row must be this class's DataRow. Any other type leaves specificRow null, and
            // the next line then throws.
            var specificRow = row as DataRow;

            this.StartingWorldDate = GameSaveSystem.GetById(specificRow.StartingWorldDate) as WorldDate;
        }
    }
}
