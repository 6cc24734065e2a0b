/*
 * Converts between lists of saveable objects and the lists of row ids stored in their data rows.
 * ToID runs when saving and ToReferencedObject when references are filled in after a load.
 */
using System;
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public static class GameSaveSystemExtensions 
    {
        public static void ToReferencedObject<T>(this List<T> values, List<ulong> ids) where T : ISaveable
        {
            if (values == null)
            {
                DLogger.Error(421, "Unable to deserialize a null list of values. Make sure it is at least initialized to new().", ProcessTag.Network);
            }

            //bails early if list of IDs is null - this may happen if the user is loading a save which does not have
            //a particular field.
            if (ids == null)
            {
                return;
            }


            foreach (var id in ids)
            {
                // Appends without clearing. An id of 0, or one not created by the load, adds a
                // null entry, which keeps positions aligned with the id list.
                values.Add((T) GameSaveSystem.GetById(id));
            }
        }

        public static void ToID<T>(this List<ulong> ids, List<T> objects) where T : ISaveable
        {
            if (ids == null)
            {
                DLogger.Error(422, "Unable to serialize a null list of IDs. Make sure it is at least initialized to new().", ProcessTag.Network);
            }

            if (objects == null)
            {
                return;
            }



            int originalCount = objects.Count;
            // Iterates up to the count taken before the loop, so items that CreateDataRow appends
            // to the list are not visited.
            for (int i = 0; i < originalCount; i++)
            {
                var item = objects[i];
                // Null items are stored as 0, so the list's length and order survive the round
                // trip through GetById.
                ids.Add(item != null ? item.CreateDataRow() : 0);

                // I know this should never happen but I prefer safe checks. =P
                if (objects.Count != originalCount)
                    DLogger.Error(423, $"Custom InvalidOperationException: original count = {originalCount}; current count = {objects.Count} for a List<{typeof(T)}>", ProcessTag.File);
            }
        }
    }
}
