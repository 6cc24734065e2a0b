/*
 * Static registry of the player's towers and of the prefabs used to draw them. A single hidden
 * instance holds the tower list, and that list is what Save and Load serialize as JSON. The prefab
 * tables for rooms, grids and location backgrounds are static and are not saved. Towers are found
 * by map cell or by id. New ids count up from the highest loaded id, and Dispose resets both the
 * list and the counter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Archmage.GameSaveSystems;
using Code.UI.MageTowerUI;
using Defiance;
using JetBrains.Annotations;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Archmage.ChunkyMageTower
{
    [Serializable]
    public class MageTowers
    {
        /// <summary>
        /// Pre-increments, so the first id after a reset is 1.
        /// </summary>
        public static int GetNextId()
        {
            nextTowerId++;
            return nextTowerId;
        }

        /// <summary>
        /// Returns the live list, so changes to it change the registry. With no instance, a fresh
        /// empty list is returned.
        /// </summary>
        public static List<MageTower> GetMyTowers()
        {
            if (instance != null)
                return instance.mageTowers;
            return new List<MageTower>();
        }

        public static void AddLocationBackgrounds(string Id, string Path)
        {
            GameObject gameObjectResource = Resources.Load<GameObject>(Path);
            AddLocationBackgrounds(Id, gameObjectResource);
        }

        public static void AddLocationBackgrounds(string Id, GameObject gameObjectResource)
        {
            // Dictionary.Add throws on a repeated key, so each id can be registered only once; the
            // same holds for grid and room types.
            locationBackgrounds.Add(Id, gameObjectResource);
        }
        
        public static void AddGridType(string Id, string Path)
        {
            GameObject gameObjectResource = Resources.Load<GameObject>(Path);
            AddGridType(Id, gameObjectResource);
        }

        public static void AddGridType(string Id, GameObject gameObjectResource)
        {
            gridTypes.Add(Id, gameObjectResource);
        }

        public static void AddRoomType(string Id, string Path)
        {
            GameObject gameObjectResource = Resources.Load<GameObject>(Path);
            AddRoomType(Id, gameObjectResource);
        }

        public static void AddRoomType(string Id, GameObject gameObjectResource)
        {
            roomTypes.Add(Id, gameObjectResource);
        }

        /// <summary>
        /// Unknown ids fall back to GreenHills, and null is returned only when GreenHills itself is
        /// missing. The else branch stops the recursion.
        /// </summary>
        public static GameObject GetLocationResource(string typeId)
        {
            if (locationBackgrounds.TryGetValue(typeId, out GameObject gameObjectResource))
            {
                return gameObjectResource;
            }

            if (typeId != "GreenHills")
            {
                Debug.LogError("Could not load tower background location type: " + typeId);
                return GetLocationResource("GreenHills");
            }
            else
            {
                Debug.LogError("Could not load any tower background location types including: " + typeId);
                return null;
            }
        }
        
        /// <summary>
        /// Room types are searched before grid types, so an id present in both gives the room
        /// prefab. An id found in neither is loaded as a Resources path.
        /// </summary>
        public static GameObject GetResource(string typeId)
        {
            if (roomTypes.TryGetValue(typeId, out GameObject gameObjectResource))
            {
                return gameObjectResource;
            }
            
            if (gridTypes.TryGetValue(typeId, out GameObject gridResource))
            {
                return gridResource;
            }

            GameObject loadedResource = Resources.Load<GameObject>(typeId);
            if (loadedResource == null)
            {
                Debug.LogError("Could not get mage tower room or grid of id:" + typeId);
                return null;
            }
            
            // The result is cached only when it was loaded. Ids found in neither table are stored
            // among the room types.
            roomTypes.Add(typeId, loadedResource);
            return loadedResource;
        }
        
        /// <summary>
        /// Runs only while the table is empty, so room types added after the first run are not
        /// picked up. A prefab without a ChunkHelperOwned is stored with a null value.
        /// </summary>
        public static void ParseRoomTypesOwned()
        {
            if (roomTypesOwned.Count > 0)
                return;

            foreach (var idAndRoomType in roomTypes)
            {
                ChunkHelperOwned helper =idAndRoomType.Value.GetComponent<ChunkHelperOwned>();
                roomTypesOwned.Add(idAndRoomType.Key, helper);
            }
        }

        [SerializeField]
        public List<MageTower> mageTowers = new List<MageTower>();

        [NonSerialized] private static MageTowers instance = new MageTowers();
        [NonSerialized] private static int nextTowerId = 0;
        
        [NonSerialized]
        public static Dictionary<string, GameObject> roomTypes =
            new Dictionary<string, GameObject>();
        
        [NonSerialized]
        public static Dictionary<string, ChunkHelperOwned> roomTypesOwned =
            new Dictionary<string, ChunkHelperOwned>();

        [NonSerialized]
        public static Dictionary<string, GameObject> gridTypes =
            new Dictionary<string, GameObject>();

        [NonSerialized]
        public static Dictionary<string, GameObject> locationBackgrounds =
            new Dictionary<string, GameObject>();

        [CanBeNull]
        public static MageTower GetMageTower(Location location)
        {
            return GetMageTower(location.x, location.y);
        }

        [CanBeNull]
        public static MageTower GetMageTower(int x, int y)
        {
            foreach (MageTower mageTower in instance.mageTowers)
            {
                if (mageTower.X == x && mageTower.Y == y)
                    return mageTower;
            }

            return null;
        }

        [CanBeNull]
        public static MageTower GetMageTower(int id)
        {
            return instance.mageTowers.FirstOrDefault(x => x.id == id);
        }

        /// <summary>
        /// Replaces the instance and sets the counter to the highest saved id, so GetNextId
        /// continues above it. With no towers saved, the counter keeps its current value.
        /// </summary>
        public static void Load(string json)
        {
            instance = JsonUtility.FromJson<MageTowers>(json);
            if (instance.mageTowers.Count > 0)
                nextTowerId = instance.mageTowers.Select(x => x.id).Max();
        }

        public static string Save(bool prettyPrint = true)
        {
            return JsonUtility.ToJson(instance, prettyPrint);
        }

        public static void Add(MageTower mageTower)
        {
            instance.mageTowers.Add(mageTower);
        }

        [NonSerialized] private static TowerNameData randomTowerNameData;

        /// <summary>
        /// The name list is read from the resource file on first use and cached after that.
        /// </summary>
        public static string GenerateName()
        {
            if (randomTowerNameData == null)
            {
                var json = ResourceLoader.GetFileContents("Data/Misc/TowerNames", false);
                randomTowerNameData = JsonUtility.FromJson<TowerNameData>(json);
            }

            return randomTowerNameData.names.ChooseOne();
        }

        public static void Dispose()
        {
            instance = new MageTowers();
            nextTowerId = 0;
        }
    }
}
