/*
 * Looks up per-item prestige and legacy ranges by id. On the first request it loads every JSON
 * file under DataPath into a static dictionary and reuses it afterwards. Id holds the known item
 * ids as strings equal to their own names.
 */
using System.Collections.Generic;
using Archmage.GameSaveSystems;
using Defiance;
using JetBrains.Annotations;
using UnityEngine;

namespace Archmage.Legacy
{
    public class ItemLegacyStatData
    {
        public string id;
        public int minPrestige;
        public int maxPrestige;
        public int minLegacy;
        public int maxLegacy;
    }

    public class ItemLegacyStatProvider
    {
        public static class Id
        {
            public static readonly string Art =nameof(Art);
            public static readonly string Book = nameof(Book);
            public static readonly string Wine = nameof(Wine);
        }

        private const string DataPath = "Data/ItemLegacyStats";
        
        private static Dictionary<string, ItemLegacyStatData> legacyData;

        [CanBeNull]
        public static ItemLegacyStatData GetLegacyStatData(string id)
        {
            if (legacyData == null)
            {
                LoadData();
            }
            
            // TryGetValue leaves legacyStat null on a miss. The miss is logged as error 914 and
            // null is returned, as CanBeNull marks.
            legacyData.TryGetValue(id, out var legacyStat);

            if (legacyStat == null)
            {
                DLogger.Error(914, "Couldn't find item legacy data for id " + id, ProcessTag.Unknown);
            }
            
            return legacyStat;
        }

        private static void LoadData()
        {
            legacyData = new Dictionary<string, ItemLegacyStatData>();

            var fileContents = ResourceLoader.GetDirectoryFileContents(DataPath);
            foreach (var fileContent in fileContents)
            {
                var data = JsonUtility.FromJson<ItemLegacyStatData>(fileContent);
                // Each file holds one entry; two files with the same id make Add throw.
                legacyData.Add(data.id, data);
            }
        }
    }
}
