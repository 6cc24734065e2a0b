/*
 * Keeps every BuffManager in one static registry, reachable both in insertion order through a
 * serialized list and by integer id through a dictionary. CreateNewBuffManager issues ids one
 * above the highest id seen so far. AddBuffManager raises that mark when it is given a larger id,
 * so after a manager with id 7 is added, the next created one gets 8. Removal drops a manager from
 * both collections but never lowers the mark, so ids are not reused until DisposeInstances swaps
 * in a fresh instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Archmage.BuffSystem
{
    public static class BuffCategory
    {
        public static readonly string MinorInjury = "MinorInjury";
        public static readonly string Injury = "Injury";
    }

    [Serializable]
    public class BuffManagers
    {
        [SerializeField]
        private List<BuffManager> buffManagersByOrder = new List<BuffManager>();

        [NonSerialized]
        private Dictionary<int, BuffManager> buffManagersById = new Dictionary<int, BuffManager>();

        [NonSerialized]
        private int highestBuffManagerId = -1;

        [NonSerialized]
        private static BuffManagers instance = new BuffManagers();

        public static BuffManager GetBuffManagerById(int targetId)
        {
            if (instance.buffManagersById.TryGetValue(targetId, out BuffManager result))
            {
                return result;
            }

            // An unknown id throws instead of returning null, so callers must only ask for ids
            // that were added.
            throw new System.Exception("Could not find BuffManager id:" + targetId.ToString());
        }

        public static BuffManager CreateNewBuffManager()
        {
            instance.highestBuffManagerId += 1;
            BuffManager entity = new BuffManager { buffManagerId = instance.highestBuffManagerId };
            AddBuffManager(entity);
            return entity;
        }

        public static void AddBuffManager(BuffManager entity)
        {
            instance.buffManagersByOrder.Add(entity);
            // Dictionary.Add throws when the id is already present.
            instance.buffManagersById.Add(entity.buffManagerId, entity);

            if (entity.buffManagerId > instance.highestBuffManagerId)
            {
                instance.highestBuffManagerId = entity.buffManagerId;
            }
        }

        public static void RemoveBuffManager(BuffManager entity)
        {
            instance.buffManagersByOrder.Remove(entity);
            instance.buffManagersById.Remove(entity.buffManagerId);
        }

        public static void DisposeInstances()
        {
            instance.buffManagersByOrder.Clear();
            instance.buffManagersById.Clear();
            instance.highestBuffManagerId = -1;
            instance = new BuffManagers();
        }

        public static List<BuffManager> GetBuffManagers()
        {
            return instance.buffManagersByOrder;
        }
    }
}
