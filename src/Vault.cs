/*
 * Defines a lair variant whose Establish does nothing and whose setup names it after its race and
 * fixes its population at 10. CreateVault builds one and runs InitialSetup with the given random
 * source and location and no race. It saves through the lair row layout with its own row type, so
 * Extract rebuilds a Vault and SetBaseLocation restores the shared lair fields.
 */
using System;
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class Vault : Lair
    {
        public Vault()
        {
            
        }

        public override void Establish()
        {

        }

        public override string Output()
        {
            var st = "";
            // Debug text: a header with race, name and coordinates, followed by the dungeon's
            // treasures and the inventory.
            return st + $"\n\n@@@@@@@@@@@@@@@@@@@@@@@@@@@@  Vault: {race.name}: {name}, {ParentLocation.x}, {ParentLocation.y}: @@@@@@@@@@@@@@@@@@@@@@@@@@@@@@" + $"\nTreasure: {dungeon.treasures.ListToString()}" + $"\nInventory: {inventory.ToString()}";
        }

        public static Vault CreateVault(System.Random random, Location location)
        {
            Vault newVault = new Vault();
            newVault.InitialSetup(random, location);
            return newVault;
        }

        public override void InitialSetup(System.Random random, Location location, Race setRace = null)
        {
            // Base setup must run first, because the name below is built from the race it assigns.
            base.InitialSetup(random, location, setRace);

            name = race.name.Capitalize() + " Vault";
            Population = 10;
        }

        #region Saving/Loading
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            // Uses VaultDataRow so that loading creates a Vault rather than a plain lair.
            var dr = new VaultDataRow();
            GameSaveSystem.SaveRow(dr, this);

            dr.SetBaseLocationRow(this);

            return dr.id;
        }

        public class VaultDataRow : LairDataRow
        {
            public VaultDataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(VaultDataRow).ToString();
            }

            public override ISaveable Extract()
            {
                var t = new Vault();
                SetBaseLocation(t);
                return t;
            }
        }
        #endregion
    }
}
