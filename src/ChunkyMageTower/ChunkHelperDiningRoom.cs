/*
 * Defines a dining room that sells meals from inns in towns near the player. If this tower has a
 * portal chamber, it also offers meals from inns near the player's other towers that have one. On
 * entering, IsFoodAvailable decides between a single disabled placeholder and the real menu.
 * GetDineInOptions collects one DineInData per inn menu recipe; GetDiningOptionsForTown clones
 * each food, scales its wellbeing and prices the service, with DineInData supplying a delivery
 * surcharge. GenerateMenuOption turns each entry into a clickable item that buys through the inn.
 * Tuning values are loaded once from a JSON resource into a static field.
 */
using System.Collections.Generic;
using System.Linq;
using Archmage.ChunkyMageTower.ChooseRoomPopup;
using Archmage.GameSaveSystems;
using UnityEngine;

namespace Archmage.ChunkyMageTower {
    public class ChunkHelperDiningRoom : ChunkHelperOwnedWithInventory {
        /// <summary>
        /// Holds one purchasable meal and acts as the perk source handed to
        /// PriceAdjuster.CalculateBuyPrice. Local meals get percentSurcharge and meals from other
        /// towns get portalPercentSurcharge. It reads the static data, so LoadData must have run
        /// first.
        /// </summary>
        private class DineInData : IHasPricePerks {
            public Inn inn;
            public ItemOrService service;
            public Food food;
            public bool local;
            public Town town;

            public void AddRelevantPurchaseModifiers(List<PriceModifier> list, ItemOrService itemOrService) {
                PriceModifier modifier;

                if (local) {
                    modifier = new PriceModifier(data.percentSurcharge, "Delivered Locally");
                } else {
                    modifier = new PriceModifier(data.portalPercentSurcharge, "Delivery By Portal");
                }

                list.Add(modifier);
            }

            /// <summary>
            /// Adds nothing: only the buy price receives a surcharge.
            /// </summary>
            public void AddRelevantSellModifiers(List<PriceModifier> list, ItemOrService itemOrService) {
            }
        }

        private static TowerDiningData data;

        public override List<BuildRoomData> GetBuildOptionsForChunk(MageTower tower, ChunkHelper helper) {
            return new List<BuildRoomData> {
                new BuildRoomData {
                    Title = "Dining Room",
                    RoomType = "RoomDining",
                    Icon = "RoomIcons/diningRoomIcon",
                    Description = "Sit down to a meal from the local inn.",
                    RequirementsMet = HasBlueprint("BlueprintDiningRoom"),
                    RequirementsNotMetReason = "Purchase from a Tower Center.",
                }
            };
        }

        public override List<MageTowerIcon> GetOptionsForHaving(MageTower tower) {
            if (!tower.HasRoomType("RoomDining")) {
                return new List<MageTowerIcon>();
            }

            return new List<MageTowerIcon> {
                new MageTowerIcon {
                    Text = "Dining Room",
                    SortPriority = 5,
                    OnClick = chunkHelper => SceneChunkyMageTower.EnterRoomType(this)
                }
            };
        }

        public override List<MageTowerIcon> GetIconsForRoom(MageTower tower, ChunkHelper helper) {
            return new List<MageTowerIcon> {
                new MageTowerIcon {
                    Icon = "ChunkyTower/Icons/RoomLabel",
                    Text = "Dining Room",
                    OnClick = SceneChunkyMageTower.EnterRoom
                }
            };
        }

        public override List<ItemRendererData> AddOptionsOnEntering(MageTower tower) {
            LoadData();
            var options = new List<ItemRendererData>();
            // When no inn is reachable, a single disabled "Dine In" entry is returned instead of
            // the menu.
            if (!IsFoodAvailable(tower)) {
                options.Add(new ChooseRoomActionData {
                    Chunk = this,
                    Title = "Dine In",
                    Icon = "ration",
                    TimeText = data.hoursToEat + "h",
                    RequirementsMet = false,
                    RequirementsNotMetReason = "Tower must have an Inn nearby"
                });
                return options;
            }

            foreach (var dineInData in GetDineInOptions(tower)) {
                options.Add(GenerateMenuOption(dineInData, tower));
            }

            return options;
        }

        public override string GetTitle() {
            return "Dining Room";
        }

        public override string GetDescription() {
            return "Dine on food from your local Inn";
        }

        protected override void ApplySpecificRoomBonuses(MageTower tower) {
            tower.ApplyBonus(null);
        }

        private static void LoadData() {
            if (data != null) {
                return;
            }

            var json = ResourceLoader.GetFileContents("Data/Misc/TowerDining");
            data = JsonUtility.FromJson<TowerDiningData>(json);
        }

        /// <summary>
        /// Unlike GetDineInOptions, this portal loop does not exclude the current tower. A true
        /// result does not guarantee menu entries: an inn with no menu food yields none.
        /// </summary>
        private bool IsFoodAvailable(MageTower tower) {
            var currentLocation = Game.Instance.player.currentLocation;
            var currentLocationTowns = Game.Instance.world.GetTownsByHexDistance(currentLocation, Constants.MaxDistanceFromMageTowerToSearchForNearbyTown);
            var hasInn = currentLocationTowns.Any(x => x.IsBuildingPresent(BuildingType.Inn));
            if (hasInn) {
                return true;
            }

            if (!tower.HasRoomType("RoomPortalChamber")) {
                return false;
            }

            var otherTowers = MageTowers.GetMyTowers()
                .Where(x => x.HasRoomType("RoomPortalChamber"))
                .ToList();
            foreach (var otherTower in otherTowers) {
                var otherLocation = new Vector2Int(otherTower.X, otherTower.Y);
                // The TryGetValue result is ignored; a null out value marks a missing location and
                // is skipped below.
                Game.Instance.world.locationDictionary.TryGetValue(otherLocation, out var otherLocationObject);
                if (otherLocationObject == null) {
                    continue;
                }

                var towns = Game.Instance.world.GetTownsByHexDistance(otherLocationObject, Constants.MaxDistanceFromMageTowerToSearchForNearbyTown);
                hasInn = towns.Any(x => x.IsBuildingPresent(BuildingType.Inn));
                if (hasInn) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Local towns are passed on without an inn filter, because GetDiningOptionsForTown returns
        /// an empty list for a town with no inn. Portal towns are filtered for inns first and
        /// marked non-local. A town within range of both locations is listed twice, once local and
        /// once remote, with different surcharges.
        /// </summary>
        private List<DineInData> GetDineInOptions(MageTower tower) {
            LoadData();
            var currentLocation = Game.Instance.player.currentLocation;
            var townsAround = Game.Instance.world.GetTownsByHexDistance(currentLocation, Constants.MaxDistanceFromMageTowerToSearchForNearbyTown);
            var dineInData = new List<DineInData>();
            foreach (var town in townsAround) {
                dineInData.AddRange(GetDiningOptionsForTown(town));
            }

            if (!tower.HasRoomType("RoomPortalChamber")) {
                return dineInData;
            }

            var otherTowers = MageTowers.GetMyTowers()
                .Where(x => x != tower && x.HasRoomType("RoomPortalChamber"))
                .ToList();
            foreach (var otherTower in otherTowers) {
                var otherLocation = new Vector2Int(otherTower.X, otherTower.Y);
                Game.Instance.world.locationDictionary.TryGetValue(otherLocation, out var otherLocationObject);
                if (otherLocationObject == null) {
                    continue;
                }

                var towns = Game.Instance.world.GetTownsByHexDistance(otherLocationObject, Constants.MaxDistanceFromMageTowerToSearchForNearbyTown)
                    .Where(x => x.IsBuildingPresent(BuildingType.Inn))
                    .ToList();
                foreach (var town in towns) {
                    dineInData.AddRange(GetDiningOptionsForTown(town, false));
                }
            }

            return dineInData;
        }

        /// <summary>
        /// Example wellbeing scaling: 10 with a 50 percent boost gives 10 * 1.5 = 15; 7 gives 10.5,
        /// truncated to 10; -10 with a 50 percent reduction gives -5. Zero takes the else branch
        /// and stays 0.
        /// </summary>
        private List<DineInData> GetDiningOptionsForTown(Town town, bool local = true) {
            var result = new List<DineInData>();
            var inn = town.GetBuildingOfBuildingType(BuildingType.Inn) as Inn;
            if (inn == null) {
                return result;
            }

            inn.RefreshFoodAndDrinkIfNecessary();
            foreach (var recipe in inn.menuFood) {
                var service = inn.GetDineInService(recipe, out var food);
                // The wellbeing change is made on the clone, not on the food object the inn
                // returned.
                food = (Food)food.Clone();
                if (food.wellbeing > 0) {
                    food.wellbeing =
                        (int)(food.wellbeing * (1f + data.percentWellbeingIncreaseBoost / 100f));
                } else {
                    food.wellbeing = (int)(food.wellbeing * (1f - data.percentWellbeingDecreaseReduction / 100f));
                }

                // The service now carries the adjusted food and the fixed eating time, and that is
                // what inn.Buy receives.
                service.payload = food;
                service.duration = data.hoursToEat;
                var diningData = new DineInData {
                    inn = inn,
                    service = service,
                    food = food,
                    local = local,
                    town = town
                };
                // diningData is passed as the perk source so its surcharge enters the price;
                // GenerateMenuOption later reads service.adjustedCost.
                PriceAdjuster.CalculateBuyPrice(service, inn, diningData);
                result.Add(diningData);
            }

            return result;
        }

        /// <summary>
        /// Remote meals get " From &lt;town&gt;" added to the title. Affordability is compared
        /// against gold when the menu is built, not when it is clicked.
        /// </summary>
        private ItemRendererData GenerateMenuOption(DineInData dineInData, MageTower tower) {
            var title = dineInData.service.name;
            if (!dineInData.local) {
                title += " From " + dineInData.town.name;
            }

            var cost = dineInData.service.adjustedCost;

            return new ChooseRoomActionData {
                Chunk = this,
                Title = title,
                Icon = "ration",
                TimeText = data.hoursToEat + "h",
                Cost = cost.ToString("N0") + " " + Tag.IconGold(),
                Description = dineInData.food.GetMenuDescription(),
                OnClick = (ChooseRoomActionData x) => PurchaseFood(dineInData),
                RequirementsMet = Game.Instance.player.inventory.Gold >= cost,
                RequirementsNotMetReason = "Not enough gold",
                AutoCloseOnClick = true,
                SoundEffect = "SFX_Eat"
            };
        }

        private void PurchaseFood(DineInData dineInData) {
            // All purchase effects, including payment, are left to inn.Buy; no gold check is made
            // here.
            dineInData.inn.Buy(dineInData.service);
        }
    }
}
