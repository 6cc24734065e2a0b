/*
 * Describes one entry a player can buy or sell: a base cost, optional per-day pricing and a
 * duration, inventory flags, a payload and a callback. PriceAdjuster writes adjustedCost, and
 * GetDiscount is derived from it.
 */
using UnityEngine;
using System;
using Defiance;
using Archmage.ItemSystem;

namespace Archmage
{
    public class ItemOrService
    {
        public float cost;
        public bool costPerDay;
        public float duration;
        public string name;
        public string description;
        public string actionId;
        public float quality;
        public bool removefromInventory;
        public bool putInInventory;
        public object payload;
        public float adjustedCost;
        public Action<object> executeMethod;

        /// <summary>
        /// New entries go into inventory and are priced once rather than per day; adjustedCost
        /// stays 0 until a price is calculated.
        /// </summary>
        public ItemOrService(string _name, string _actionId, float _cost, float _duration, float _quality = 0f, bool _remove = false)
        {
            this.cost = _cost;
            this.name = _name;
            this.actionId = _actionId;
            this.duration = _duration;
            this.quality = _quality;
            this.removefromInventory = _remove;
            this.putInInventory = true;
            this.costPerDay = false;
        }

        /// <summary>
        /// Returns how far adjustedCost is below cost, or 0 when it is above; e.g. cost 100 and
        /// adjusted 85 give 15.
        /// </summary>
        public float GetDiscount()
        {
            if (this.adjustedCost > cost)
            {
                return 0f;
            }
            return cost - this.adjustedCost;
        }
    }
}
