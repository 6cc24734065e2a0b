/*
 * Defines a healer house, a service building open around the clock that needs potions and textiles
 * and employs one healer. The trade menu has a Healing Services header followed by one entry per
 * service from CreateServices. Each entry is priced from an integer base cost stored in the
 * service payload. Building quality adjusts serviceModifier once, when the healer is built.
 * BuildingDataRow restores it with base state only.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class Healer : Building
    {
        public Healer()
        {
            name = "Healer";
            onlyOnePerTown = true;
            menuPrompt = "Healer";
            name = "Wanderer's Respite";
            helpText = "The healers serving here are experts in health recovery, healing wounds, tending diseases, and treating poison.";
            flavorText = "No life is without meaning. No living thing is too small to be strong.";
            buildingCategory = BuildingCategory.Service;
            buildingType = BuildingType.Healer;
            canVisit = true;
            openTime = 0;
            closeTime = 24;
            baseBackground = "Textures/scene/HealerHouse";
            minimumTownSize = TownSize.SmallTown;
            minimumEconomy = EconomyState.Poor;
            buildingAudioData.audioID = "AMB_Town_Healer_Med";
            needs.Add(ItemTag.Potion);
            needs.Add(ItemTag.Textile);
            OwnerJobType = JobType.Healer;
        }

        public override void OnBuilt()
        {
            base.OnBuilt();
            // Consumption is updated right after base setup, before the job is added and quality
            // is applied.
            UpdateConsumption();
            AddJob(new JobHealer());
            // Quality of 30 or below raises serviceModifier by 0.33, and 60 or above lowers it by
            // 0.33. Values from 31 to 59 leave it unchanged, and no value meets both tests.
            if (quality <= 30)
            {
              serviceModifier += 0.33f;
            }
            if (quality >= 60)
            {
                serviceModifier -= 0.33f;
            }
        }

        List<ItemOrService> CreateServices()
        {
            List<int> perkPercentages = Owner.Job.GetPerkPercentages();
            if (perkPercentages.Any())
            {
                int percentage = perkPercentages[0];
                float multiplier = (float)percentage / 100;
            }

            return new();
        }
        protected override void RefreshTradeMenuInternal(object payload = null)
        {
            // The header is added even when no service entries follow it.
            NPCMenuHeaderData menuHeader = new();

            menuHeader.headerText = "Healing Services";
            menuHeader.filter = NPCMenuFilter.Action;
            HUDController.Instance.AddTradeHeaderToMenu(menuHeader);

            foreach (ItemOrService service in CreateServices())
            {
                GenerateMenuItem(service);
            }
        }

        /// <summary>
        /// The base cost must be an int in the payload. A payload of 200 sets cost to 200 before
        /// PriceAdjuster.CalculateBuyPrice applies this building's pricing. Any other payload,
        /// including null, logs an error and adds no entry.
        /// </summary>
        private void GenerateMenuItem(ItemOrService service)
        {
            int stableCost;
            object payload = service.payload;
            if (payload is int p)
            {
                stableCost = p;
                service.cost = stableCost;
                PriceAdjuster.CalculateBuyPrice(service, this);
            }
            else
            {
                DLogger.Error(367, $"No valid type to use for a base cost found on {service}.", ProcessTag.Item, ProcessTag.System);
                return;
            }
            NPCMenuItemOrService menuData = new(service)
            {
                icon = "Action",
                name = service.name,
                description = service.description,
                filter = NPCMenuFilter.Action,
                action = (serviceTemplate) =>
                {
                    // Buys the priced service through the base Buy.
                    Buy(service);
                }
            };

            HUDController.Instance.AddTradeItemToMenu(menuData);
        }

        /// <summary>
        /// Reuses this healer's row id if it was already saved in the current pass. Otherwise it
        /// registers a new row and fills it.
        /// </summary>
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            BuildingDataRow dataRow = new();
            GameSaveSystem.SaveRow(dataRow, this);
            dataRow.SetBaseLocationRow(this);
            return dataRow.id;
        }

        public class BuildingDataRow : AbstractBuildingDataRow
        {
            public BuildingDataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(BuildingDataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // Rebuilds from constructor defaults, then applies saved base state.
                Healer newObject = new Healer();
                SetBaseLocation(newObject);
                return newObject;
            }
        }
    }
}
