/*
 * Generic loot factory that scans T's assembly for concrete subclasses of T, minus any excluded
 * types, and instantiates one at random as a single reward.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using Defiance;
using Random = System.Random;

namespace Archmage
{
    public class SubclassPickerLootFactory<T> : ILootFactory
    {
        private List<Type> exclusions = new List<Type>();

        public SubclassPickerLootFactory(List<Type> _exclusions = null)
        {
            if (_exclusions != null)
            {
                this.exclusions = _exclusions;
            }
        }

        public List<Reward> CreateRandomLoot(Random random)
        {
            var rewards = new List<Reward>();

            // Exclusions are removed before filtering, so an excluded type never reaches the
            // choice; subclasses defined in other assemblies are not found.
            var allTypes = typeof(T).Assembly.GetTypes().Except(exclusions).ToList();
            var subclasses = allTypes.Where(delegate(Type type) {
                return type.IsSubclassOf(typeof(T)) && !type.IsAbstract;
            }).ToList();
            Type subclass = utility.ChooseOne(subclasses);

            // The chosen type is built with its parameterless constructor and cast to Item.
            var item = (Item)Activator.CreateInstance(subclass);
            if(item != null)
            {
                rewards.Add(new Reward(item, 1));
            }

            return rewards;
        }
    }
}
