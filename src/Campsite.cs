/*
 * A campsite that lets the player sleep in the wilderness, with a chance of being ambushed by the
 * lair closest to where the camp stands. TrySleep finds that lair, adds any towel bonus to
 * wellbeing, and asks IsEncounterHappening whether an ambush fires. If one fires,
 * GenerateEncounter runs it; otherwise the screen fades and the player sleeps once it is faded
 * out. Breaking camp by either route clears ParentLocation, and CreateDataRow with the nested
 * BuildingDataRow saves and rebuilds the camp through GameSaveSystem.
 */
using System;
using Defiance;

namespace Archmage
{
    public class Campsite : Building

    {
        public Campsite()
        {
            buildingType = BuildingType.Campsite;
            buildingCategory = BuildingCategory.Service;
            excludeFromWorldGen = true;
            menuPrompt = "Make Camp";
            name = "Camp Site";
            known = false;
            hasBeds = true;
            // Open all 24 hours, which agrees with IsClosed always returning false.
            openTime = 0;
            closeTime = 24;
            helpText = "A place to sleep, meditate, and craft out in the wilderness.";
            flavorText = "Better than no tent!";
            canVisit = true;
            baseBackground = "Textures/Scene/Firepit";
            buildingAudioData.audioID = "AMB_Campsite_Med";
        }

        protected override void RefreshStartMenu(object payload = null)
        {
            Menu.MenuAdd("Sleep", "Regain stamina, a chance of being ambushed", "SLEEP_AT_CAMP", TrySleep);
            Menu.MenuAdd(Tag.Highlight("Break Camp"), "", "CANCEL", MenuOptionLeaveBuilding);
            // The menu's leave callback is the same handler as Break Camp, so leaving by either
            // route clears ParentLocation.
            Menu.RegisterMenuLeaveCallback(MenuOptionLeaveBuilding);
        }

        protected override void MenuOptionLeaveBuildingInternalAfter(object payload)
        {
            ParentLocation = null;
        }

        public override bool IsClosed()
        {
            return false;
        }

        public override void BaseSetupScreen()
        {
        }

        //THE LEAN-TO ACTIONS
        public void TrySleep(object payload)
        {
            // Lair distance and the patrol both use the parent of the player's current location,
            // not this building.
            var playerLocation = Game.Instance.player.currentLocation.ParentLocation;
            var closestLair = Game.Instance.world.GetClosestLair(playerLocation);
            var distanceToLair = closestLair.DistanceTo(playerLocation);
            // Base gain is 8; a FluffyTowel in the inventory raises it to 13.
            var wellbeingGain = 8;
            
            //Check if player has FluffyTowel
            if (Game.Instance.player.inventory.GetItemOfType(typeof(FluffyTowel)) is FluffyTowel)
            {
                wellbeingGain += 5;
            }
            
            // The encounter roll is given the closest lair's population, so a lair with population
            // 0 can never ambush.
            if (IsEncounterHappening(closestLair.Population, distanceToLair))
            {
                GenerateEncounter(closestLair, playerLocation);
            }
            else
            {
                Game.Instance.screenFadeManager.Fade(.5f, 3f, .5f, new TimePassingSFE(), null);
                // Sleep runs from fadedOutCallback, so the stats change while the screen is dark
                // rather than when the menu option is picked.
                Game.Instance.screenFadeManager.fadedOutCallback += () =>
                {
                    Game.Instance.player.Sleep(100f, 3f, wellbeingGain);
                };
            }
        }

        public void Meditate(object payload)
        {
            
        }

        public void CraftMenu(object payload)
        {
            
        }

        /// <summary>
        /// Returns false with no roll when the lair is empty or the player's top-level location is
        /// inside the town safe zone; otherwise the result is a single roll of
        /// CampsiteEncounterChance.
        /// </summary>
        private bool IsEncounterHappening(int population, int distance)
        {
            //Can't gain encounter without population
            if (population == 0)
            {
                return false;
            }

            var topLevelPlayerLocation = Game.Instance.player.currentLocation.GetTopLevelLocation(); 
            var safeZone = Game.Instance.world.GetTownSafeZone();

            //Can't gain encounter in town safe zone
            if (safeZone.Contains(topLevelPlayerLocation))
            {
                return false;
            }
            
            var chance = Constants.CampsiteEncounterChance;
            
            return chance.Roll();
        }

        private void GenerateEncounter(Lair lair, Location location)
        {
            // The patrol comes from the lair and is aimed at the camp's location; a d6 roll sets
            // the ambush position.
            var patrol = new Patrol(lair, location);

            //Random number for positioning encounter
            var pos = utility.d6();

            Game.Instance.RunEncounter( new EncounterAmbush(patrol, pos));
        }
        
        public override ulong CreateDataRow()
        {
            // If this object already has an id in visitedObjects, that id is returned and no
            // second row is made.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            var buildingDataRow = new BuildingDataRow();
            GameSaveSystem.SaveRow(buildingDataRow, this);
            buildingDataRow.SetBaseLocationRow(this);
            return buildingDataRow.id;
        }
        
        public class BuildingDataRow : AbstractBuildingDataRow
        {
            public BuildingDataRow()
            {
                // rowType holds the nested type's full name, for example
                // "Archmage.Campsite+BuildingDataRow", which tells it apart from the other
                // buildings' rows that share the BuildingDataRow name.
                id = GameSaveSystem.GetNextId();
                rowType = typeof(BuildingDataRow).ToString();
            }
            
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                // Extract builds a fresh Campsite so the constructor defaults apply, then
                // SetBaseLocation copies the saved base fields back onto it.
                var building = new Campsite();
                SetBaseLocation(building);
                return building;
            }
        }
    }
}
