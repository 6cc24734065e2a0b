/*
 * Defines the temple building. It adjusts its service modifier from its quality and offers three
 * timed services: prayer, worship and defiance. The service list is built in OnBuilt, and Extract
 * also builds it after restoring the location when a temple is loaded. Defiance uses a success
 * chance that is fixed when the services are built. On success, it harms the owner's relationship
 * with the player and broadcasts the penalty.
 */
namespace Archmage
{
    using System;
    using System.Collections.Generic;
    using Defiance;
    using Defiance.SaveSystem;

    public class Temple : Building
    {

        #region Hierarchy

        /// <summary>
        /// These thresholds split quality into three bands: low quality raises the service
        /// modifier, high quality lowers it, and qualities in between leave it unchanged.
        /// </summary>
        [Design] static private int LowQualityThreshold = 30;
        [Design] static private int HighQualityThreshold = 60;
        [Design] static private float QualityServiceModifier = 0.33f;

        [Design] static private int PrayerDuration = 1;
        [Design] static private int WorshipDuration = 3;
        [Design] static private int DefyDuration = 3;
        /// <summary>
        /// Each time the services are built, the defiance success chance is drawn from this range.
        /// </summary>
        [Design] static Range DefyChance = new Range(10, 90);
        [Design] static private int DefyRelationshipEffect = -150;
        #endregion

        List<ItemOrService> services;

        public Temple() : base()
        {
            menuPrompt = "TEMPLE OF ELYON";
            name = "Temple of Elyon";
            helpText = "The house of worship and prayer for the family of Elyon.\n<style=highlight>Worship services on Sol.</style>";
            flavorText = "No life is without meaning. No living thing is too small to be strong.";
            canVisit = true;
            baseBackground = "Textures/scene/conclave";
            doBusiness = false;
            buildingAudioData.audioID = "AMB_Town_Temple_Med";
            buildingType = BuildingType.Temple;
        }

        public override void OnBuilt()
        {
            base.OnBuilt();
            // For example, quality 25 adds 0.33 to serviceModifier, quality 75 subtracts 0.33, and
            // quality 45 changes nothing.
            if (quality <= LowQualityThreshold)
            {
                serviceModifier += QualityServiceModifier;
            }
            if (quality >= HighQualityThreshold)
            {
                serviceModifier -= QualityServiceModifier;
            }
            CreateServices();
        }

        private void CreateServices()
        {
            // The previous list is replaced, so calling this again rebuilds all three services and
            // draws a new defy chance.
            services = new List<ItemOrService>();
            ItemOrService prayer = new ItemOrService("PRAY", "START", 0, PrayerDuration);
            prayer.executeMethod = Pray;
            prayer.description = string.Format("Spend time in meditative prayer.\n<style=highlight>{0} {1}</style>", PrayerDuration, utility.Pluralize("hour", PrayerDuration));
            services.Add(prayer);
            ItemOrService worship = new ItemOrService("WORSHIP", "START", 0, WorshipDuration);
            worship.executeMethod = Worship;
            worship.description = string.Format("Attend the worship service.\n<style=highlight>{0} {1}</style>", WorshipDuration, utility.Pluralize("hour", WorshipDuration));
            services.Add(worship);
            // The chance is drawn once and stored as the defy payload, so the percentage shown in
            // the description and the roll made in Defy use the same number.
            int chance = DefyChance.GetRandomInt(utility.random);
            ItemOrService defy = new ItemOrService("DEFY", "START", 0, DefyDuration);
            defy.executeMethod = Defy;
            defy.payload = chance;
            defy.description = string.Format("Publicly refute the beliefs of this faith.\n<style=highlight>{0}% chance of success.</style>\n{1} {2}", chance, DefyDuration, utility.Pluralize("hour", DefyDuration));
            services.Add(defy);
        }

        private void Pray(object payload)
        {
        }
        private void Worship(object payload)
        {
        }
        private void Defy(object payload)
        {
            // The payload must be the boxed int stored by CreateServices, or the cast throws.
            int chance = (int) payload;
            // A failed roll ends the attempt with no effect.
            if (!chance.Roll())
            {
                return;
            }
            // On success, the owner records a social interaction toward the player with a -150
            // relationship effect, and the same amount is then broadcast.
            Owner.Interact(MemoryType.Social, "Defy faith", Game.Instance.player, DefyRelationshipEffect);
            SystemConversation.SetPrimaryConversationText("How dare you do that here! Out before I call the guards!");
            Messenger<float>.Broadcast(Events.Relationship, DefyRelationshipEffect);
        }

        public class BuildingDataRow : AbstractBuildingDataRow
        {
            public BuildingDataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(Temple.BuildingDataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                Temple building = new Temple();
                this.SetBaseLocation(building);
                // The services are rebuilt here on load, which also draws a new defy chance.
                building.CreateServices();
                return building;
            }
        }
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            BuildingDataRow r = new Temple.BuildingDataRow();
            GameSaveSystem.SaveRow(r, this);
            r.SetBaseLocationRow(this);
            return r.id;
        }
    }
}
