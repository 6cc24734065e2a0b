/*
 * Defines the weaponsmith as a craftsman. Its normal crafting step makes a basic random weapon.
 * ProduceMasterworkWeapon makes masterwork weapons scaled by the smith's skill. It also has a perk
 * tooltip that describes a purchase discount and the usual nested DataRow for saving and loading.
 */
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class JobWeaponsmith : JobCraftsman
    {

        public JobWeaponsmith() : base("Weaponsmith")
        {

        }

        /// <summary>
        /// Makes one weapon per unit of quantity, so a quantity of 3 yields three items and 0 or
        /// less yields an empty list.
        /// </summary>
        public List<Item> ProduceMasterworkWeapon(int quantity)
        {
            List<Item> items = new List<Item>();

            // The skill value is truncated, so 7.9 becomes 7. It is read once and then used for
            // every weapon in the batch.
            int skillLevel = (int)Character.GetTotalStatValue(KeySkill);

            for(int i = 0; i < quantity; ++i)
            {
                items.Add(Weapon.CreateMasterworkWeaponRandom(Defiance.utility.random, skillLevel));
            }

            return items;
        }
        
        protected override void Craft()
        {
            // Uses the shared random source from Defiance.utility.
            currentProductionItem = Weapon.CreateBasicWeaponRandom(Defiance.utility.random);
        }

        protected override List<WeaponType> GetWeaponTypes()
        {
            return new List<WeaponType>() { WeaponType.Axe, WeaponType.Sword1H, WeaponType.Sword2H, WeaponType.Mace, WeaponType.Polearm, WeaponType.Bow };
        }

        /// <summary>
        /// Formats the perk value as a percentage; a value of 10 gives "10% discount on purchases."
        /// </summary>
        public override string GetJobPerkTooltip(int value)
        {
            return $"{value}% discount on purchases.";
        }
        
        /// <summary>
        /// The visited check returns the id from an earlier visit, so each smith is saved once.
        /// </summary>
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) 
                return GameSaveSystem.visitedObjects[this];

            DataRow row = new DataRow();

            GameSaveSystem.SaveRow(row, this);

            row.SetBaseJobRow(this);

            return row.id;
        }
        
        public class DataRow : JobCraftsmanDataRow
        {
            public override ISaveable Extract()
            {
                var jobWeaponsmith = new JobWeaponsmith();

                SetBaseJob(jobWeaponsmith);
                
                return jobWeaponsmith;
            }   
            
            /// <summary>
            /// rowType becomes "Archmage.JobWeaponsmith+DataRow".
            /// </summary>
            public DataRow() {
                id = GameSaveSystem.GetNextId();
                
                rowType = typeof(DataRow).ToString();
            }
        }
            
        
    }
}
