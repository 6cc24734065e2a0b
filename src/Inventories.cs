/*
 * Keeps one static registry of Inventory objects, reached only through static methods, that holds
 * each inventory both in an ordered list and in a dictionary keyed by inventoryId.
 * CreateNewInventory takes the next id from a running highest-id counter, builds the slots and
 * registers the result through AddInventory. DisposeInstances resets everything to empty with the
 * counter back at -1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Defiance;

namespace Archmage
{
        [Serializable]
        public class Inventories
        {
        /// <summary>
        /// Only the ordered list is marked for serialization; the id dictionary and the counter are
        /// not.
        /// </summary>
        [SerializeField]
            List<Inventory> inventoriesByOrder = new List<Inventory>();
            [NonSerialized]
            Dictionary<int, Inventory> inventoriesById = new Dictionary<int, Inventory>();


            [NonSerialized]
            int highestInventoryId = -1;
            #region Static

            //Initialize instance here
            [NonSerialized]
        private static Inventories instance = new Inventories();

            /// <summary>
            /// Get with inventory Id
            /// </summary>
            /// <param name="targetId"></param>
            /// <returns></returns>
            public static Inventory GetInventoryById(int targetId)
            {
                Inventory entity;
                // An unknown id throws instead of returning null.
                if (instance.inventoriesById.TryGetValue(targetId, out entity)) { return entity; }
            throw new Exception("Could not find Inventory id:"+targetId);
            }

            public static Inventory CreateNewInventory(string name, int numberOfSlots, int maxSlotDepth)
            {
            
                // Ids start at 0, because on an empty registry the counter moves from -1 to 0.
                instance.highestInventoryId +=1;
                Inventory persistentInventory = new Inventory
                {
                    inventoryId = instance.highestInventoryId,
                    name = name,
                    maxSlotDepth = maxSlotDepth,
                    NumberOfSlots = numberOfSlots
                };

            persistentInventory.UpdateCreatedSlots();

                AddInventory(persistentInventory);
                return persistentInventory;
            }

            public static void AddInventory(Inventory entity)
            {
            instance.inventoriesByOrder.Add(entity);
            instance.inventoriesById.Add(entity.inventoryId, entity);

                // Raising the counter keeps created ids above any added directly: adding id 5
                // makes the next CreateNewInventory use 6. Dictionary.Add throws on an id already
                // present.
                if (entity.inventoryId > instance.highestInventoryId)
                {
                    instance.highestInventoryId = entity.inventoryId;
                }
            }

            /// <summary>
            /// The counter is not lowered, so removed ids are not handed out again.
            /// </summary>
            public static void RemoveInventory(Inventory entity)
            {
            instance.inventoriesByOrder.Remove(entity);
            instance.inventoriesById.Remove(entity.inventoryId);
            }




            public static void DisposeInstances()
            {
                instance.inventoriesByOrder.Clear();
                instance.inventoriesById.Clear();
                instance.highestInventoryId = -1;
                instance = new Inventories();
            }



            public static List<Inventory> GetInventories()
            {
                // Returns the live list rather than a copy, and changing it does not update the id
                // dictionary.
                return instance.inventoriesByOrder;
            }


        #endregion
    }
}
