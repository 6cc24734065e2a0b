/*
 * Runs trader jobs that travel to a destination location. Setting destinationTarget makes the
 * trader want to be at work, and AddWorkTask opens one task at a time. Buy purchases goods the
 * hometown merchant needs from the town at the trader's current location. When saving, the cart,
 * the bought flag and the destination's row id go into DataRow. On load, Extract restores the
 * first two, and FillReference turns the stored id back into a Location.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class JobTrader : Job
    {

        /// <summary>
        /// When null, ShouldBeAtWork returns false and AddWorkTask starts nothing.
        /// </summary>
        public Location destinationTarget;
        /// <summary>
        /// The saved row and the live job share this same list object, because CreateDataRow and
        /// Extract assign the reference.
        /// </summary>
        public List<ItemTag> shoppingCart;
        public bool bought;
        public static readonly int travelGold = 600;
        
        public JobTrader() : base("Trader")
        {
            destinationTarget = null;
        }

        /// <summary>
        /// The trader is available only while no task is running.
        /// </summary>
        public override bool IsAvailable()
        {
            if (haveATask)
                return false;

            return true;
        }

        /// <summary>
        /// A task starts only when a destination is set and no task is running; starting one resets
        /// bought and progress to 0.
        /// </summary>
        public override void AddWorkTask()
        {
            if (destinationTarget != null && !haveATask)
            {
                haveATask = true;
                bought = false;
                taskProgress = 0;
            }
        }

        /// <summary>
        /// For each need of the hometown merchant, the trader buys only when the local village
        /// exports that item. The amount comes from the village merchant and goes into the trader's
        /// inventory, and each purchase above zero is remembered. If any purchase succeeded, the
        /// village economy is adjusted once by 1, however many items were bought.
        /// </summary>
        void Buy()
        {
            var ch = Character;
            var village = ch.currentLocation.GetTownAtLocation();
            var hometown = ch.Hometown;

            bool success = false;
            foreach (var pair in hometown.Merchant.Needs())
            {
                // Item1 of each pair is the item wanted and Item2 is passed on as the quantity to
                // buy.
                var need = pair.Item1;

                if (village.exports.Contains(need))
                {
                    var amount = village.Merchant.Buy(need, ch.inventory, pair.Item2);

                    if (amount > 0)
                    {
                        ch.brain.Remember(MemoryType.Economic, ch,
                            $"Bought {amount} {need} at {village.name}");
                        success = true;
                    }
                }
            }
            
            // stimulate economy here
            if (success)
                village.AdjustEconomy(1);
        }
        
        public override string GetWorkActivity(bool firstPerson = true)
        {

            var possibilities = new List<string>()
            {
                "counting money",
                "doing inventory",
                "checking over the wagons",
                "repacking a wagon",
                "just traveling along",
                "fixing one of my cart wheels",
                "resting my animals",
                "traveling along",
                "checking my map",
                "filling my water skin"
            };

            string activity = "";
            if(firstPerson)
                activity += "is ";
            return activity + possibilities.ChooseOne();
        }

        /// <summary>
        /// The decision rests only on whether a destination is set, not on whether a task is
        /// running.
        /// </summary>
        public override bool ShouldBeAtWork()
        {
            if (destinationTarget == null)
                return false;

            return true;
        }

        public override void OnQuit()
        {
            
        }

        protected override List<WeaponType> GetWeaponTypes()
        {
            return new List<WeaponType>() {WeaponType.Sword1H, WeaponType.Bow, WeaponType.Mace};
        }
        
        /// <summary>
        /// Saves the row before storing the trader's own fields. The destination is saved through
        /// its own CreateDataRow and stored by id, or as 0 when there is no destination.
        /// </summary>
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) 
                return GameSaveSystem.visitedObjects[this];

            DataRow row = new DataRow();

            GameSaveSystem.SaveRow(row, this);

            row.SetBaseJobRow(this);

            row.shoppingCart = shoppingCart;
            row.bought = bought;
            row.destinationTarget = destinationTarget?.CreateDataRow() ?? 0;

            return row.id;
        }
        
        public class DataRow : JobDataRow
        {
            public List<ItemTag> shoppingCart;
            public bool bought;
            public ulong destinationTarget;
            
            /// <summary>
            /// destinationTarget is not set here; FillReference resolves it after the row has been
            /// extracted.
            /// </summary>
            public override ISaveable Extract()
            {
                var jobTrader = new JobTrader();

                SetBaseJob(jobTrader);

                jobTrader.shoppingCart = shoppingCart;
                jobTrader.bought = bought;
                
                return jobTrader;
            }
            
            public DataRow() {
                id = GameSaveSystem.GetNextId();
                
                rowType = typeof(DataRow).ToString();
            }
        }
        
        /// <summary>
        /// Looks up the stored destination id with GetById. A stored 0 or any object that is not a
        /// Location leaves destinationTarget null, because of the as cast.
        /// </summary>
        public override void FillReference(BaseDataRow row)
        {
            base.FillReference(row);

            var dRow = row as DataRow;

            destinationTarget = GameSaveSystem.GetById(dRow.destinationTarget) as Location;
        }
    }
}
