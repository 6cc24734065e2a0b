/*
 * Defines the bedroom tower room: its build entry, its navigation icons and, on entering, two
 * actions, sleeping and paying a healer for a house call. Both actions lazily load tuning values
 * from a JSON resource into a static field shared by every instance. Each then starts a screen
 * fade whose callback rolls the random amounts and applies them, so the effects land only when the
 * fade calls back. The healer action is offered only when a healer is near the player's current
 * location, or near another of the player's towers and both towers have a portal chamber.
 */
using System.Collections.Generic;
using System.Linq;
using Archmage.ChunkyMageTower.ChooseRoomPopup;
using Archmage.GameSaveSystems;
using Defiance;
using UnityEngine;

namespace Archmage.ChunkyMageTower {
    public class ChunkHelperBedroom : ChunkHelperOwnedWithInventory {
        /// <summary>
        /// Tuning values parsed from "Data/Misc/TowerBedroom" by LoadData. The field is static, so
        /// all bedroom helpers share one copy, and it stays null until the first LoadData call.
        /// </summary>
        private static TowerBedroomData data;

        /// <summary>
        /// A single build option, enabled only when the bedroom blueprint is owned; the reason text
        /// is empty, so a disabled entry shows no explanation.
        /// </summary>
        public override List<BuildRoomData> GetBuildOptionsForChunk(MageTower tower, ChunkHelper helper) {
            return new List<BuildRoomData> {
                new BuildRoomData {
                    Title = "Simple Bedroom",
                    RoomType = "RoomBed",
                    Icon = "RoomIcons/bedroomIcon",
                    Description = "Rest from your labors.",
                    RequirementsMet = HasBlueprint("BlueprintBedroom"),
                    RequirementsNotMetReason = "",
                }
            };
        }

        /// <summary>
        /// With no "RoomBed" in the tower this returns an empty list, so no shortcut icon appears;
        /// otherwise one icon enters the room type through this helper.
        /// </summary>
        public override List<MageTowerIcon> GetOptionsForHaving(MageTower tower) {
            if (!tower.HasRoomType("RoomBed")) {
                return new List<MageTowerIcon>();
            }

            return new List<MageTowerIcon> {
                new MageTowerIcon {
                    Text = "Bedroom",
                    SortPriority = 1,
                    OnClick = chunkHelper => SceneChunkyMageTower.EnterRoomType(this)
                }
            };
        }

        public override List<MageTowerIcon> GetIconsForRoom(MageTower tower, ChunkHelper helper) {
            return new List<MageTowerIcon> {
                new MageTowerIcon {
                    Icon = "ChunkyTower/Icons/RoomLabel",
                    Text = "Bedroom",
                    OnClick = SceneChunkyMageTower.EnterRoom
                }
            };
        }

        public override List<ItemRendererData> AddOptionsOnEntering(MageTower tower) {
            // Must run before the option texts are built, since they read the static data, which
            // is null until loaded.
            LoadData();
            var options = new List<ItemRendererData>();

            options.Add(new ChooseRoomActionData {
                Chunk = this,
                Title = "Sleep",
                Icon = "Bed",
                TimeText = $"{data.minSleepHours}h - {data.maxSleepHours}h",
                Description =
                    $"Rest to recover all stamina, {data.minSleepHealthRecovery}-{data.maxSleepHealthRecovery}hp, and gain {data.minSleepWellbeingBoost}-{data.maxSleepWellbeingBoost} wellbeing.",
                OnClick = x => Sleep(),
                AutoCloseOnClick = true
            });

            var description = $"Hire a neighboring healer to treat you. Recover all injuries and health, ";
            description += "{0}% less chance to lose an infected body part, and gain {1} wellbeing. ";
            description += "Hunger will be {2}-{3} after treating.";

            options.Add(new ChooseRoomActionData {
                Chunk = this,
                Title = "Treat Injuries (House Call)",
                Icon = "treatInjuriesIcon",
                TimeText = $"{data.minTreatInjuriesDays} - {data.maxTreatInjuriesDays} Days",
                Cost = data.treatInjuriesCost + " " + Tag.IconGold(),
                Description = string.Format(description, data.infectedPartLossReductionPercent,
                    data.treatInjuriesWellbeingBoost, data.minTreatInjuriesNourishment,
                    data.maxTreatInjuriesNourishment),
                OnClick = x => TreatInjuries(),
                AutoCloseOnClick = true,
                RequirementsMet = IsHealerAvailable(tower),
                RequirementsNotMetReason = "Tower must have a Healer nearby, or connected with a portal"
            });

            return options;
        }

        public override string GetTitle() {
            return "Bedroom";
        }

        public override string GetDescription() {
            return "A place of rest";
        }

        protected override void ApplySpecificRoomBonuses(MageTower tower) {
            tower.ApplyBonus(null);
        }

        /// <summary>
        /// Example: the player stands in a town with no healer, this tower has a portal chamber,
        /// and tower B also has one near a healer town; the loop finds B and returns true. This
        /// tower is excluded from the loop. A tower whose coordinates are missing from
        /// locationDictionary is skipped.
        /// </summary>
        private bool IsHealerAvailable(MageTower tower) {
            var currentLocation = Game.Instance.player.currentLocation;

            if (IsHealerInRangeOfLocation(currentLocation)) {
                return true;
            }

            if (!tower.HasRoomType("RoomPortalChamber")) {
                return false;
            }

            var otherTowers = MageTowers.GetMyTowers().Where(x => x != tower && x.HasRoomType("RoomPortalChamber"))
                .ToList();
            foreach (var otherTower in otherTowers) {
                var otherLocationPosition = new Vector2Int(otherTower.X, otherTower.Y);
                var found = Game.Instance.world.locationDictionary.TryGetValue(otherLocationPosition,
                    out var otherLocation);

                if (found && IsHealerInRangeOfLocation(otherLocation)) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks the top-level location plus every location within the search range. A location
        /// counts if it has the buildings fact and a Healer building, or if the town at its
        /// position lists the Healer building type. Returns on the first match.
        /// </summary>
        private bool IsHealerInRangeOfLocation(Location location) {
            var locations = new List<Location> {location.GetTopLevelLocation()};
            locations.AddRange(Game.Instance.world.GetLocationsInRange(location, Constants.MaxDistanceFromMageTowerToSearchForNearbyTown));

            foreach (var loc in locations) {
                if (loc.Have(Facts.buildings) && loc.Buildings.ContainsType(typeof(Healer))) {
                    return true;
                }

                var town = Game.Instance.world.GetTown(loc.Position);
                if (town == null) {
                    continue;
                }

                var hasHealer = town.buildingTypes.Contains(BuildingType.Healer);
                if (hasHealer) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Loads lazily: once data is non-null the resource is not read again, so later edits to
        /// the JSON are not picked up.
        /// </summary>
        private static void LoadData() {
            if (data != null) {
                return;
            }

            var json = ResourceLoader.GetFileContents("Data/Misc/TowerBedroom");
            data = JsonUtility.FromJson<TowerBedroomData>(json);
        }

        private void Sleep() {
            // FinishSleep runs later as the fade callback and reads data without loading it, so
            // the data is ensured here first.
            LoadData();
            Game.Instance.screenFadeManager.FadeHelper(FinishSleep, new TimePassingSFE());
        }

        /// <summary>
        /// Rolls hours, health and wellbeing from the data ranges, then passes the hours before
        /// healing. Stamina is set to the maximum rather than increased, and overexertion is
        /// cleared.
        /// </summary>
        private void FinishSleep() {
            var hoursSlept = utility.RandomRange(data.minSleepHours, data.maxSleepHours);
            var healthRecovered = utility.RandomRange(data.minSleepHealthRecovery, data.maxSleepHealthRecovery);
            var wellbeingBoost = utility.RandomRange(data.minSleepWellbeingBoost, data.maxSleepWellbeingBoost);

            Game.Instance.PassHours(hoursSlept);
            Game.Instance.player.Heal(healthRecovered);
            Game.Instance.player.Stamina = Game.Instance.player.maxStamina;
            Game.Instance.player.Wellbeing += wellbeingBoost;

            Game.Instance.player.RemoveOverexertion();
        }

        private void TreatInjuries() {
            LoadData();

            // The gold check happens at click time. When gold is short, a notice is shown, no fade
            // starts and nothing is deducted; gold is removed only in FinishTreatInjuries.
            if (Game.Instance.player.inventory.Gold < data.treatInjuriesCost) {
                Game.Instance.Notice("You don't have enough gold.", false);
                return;
            }

            Game.Instance.screenFadeManager.FadeHelper(FinishTreatInjuries, new TimePassingSFE());
        }

        /// <summary>
        /// Gold is not checked again here after the fade. Passing MaxHP to Heal restores full
        /// health. Hunger is overwritten with the rolled value rather than adjusted, while
        /// wellbeing gets a fixed boost.
        /// </summary>
        private void FinishTreatInjuries() {
            Game.Instance.player.buffs.HealAllHealableBuffs(data.infectedPartLossReductionPercent);

            var cost = data.treatInjuriesCost;
            var d = utility.RandomRange(data.minTreatInjuriesDays, data.maxTreatInjuriesDays);
            var w = data.treatInjuriesWellbeingBoost;
            var n = utility.RandomRange(data.minTreatInjuriesNourishment, data.maxTreatInjuriesNourishment);

            Game.Instance.player.inventory.RemoveGold(cost);
            Game.Instance.PassDays(d);
            Game.Instance.player.Heal((int)Game.Instance.player.MaxHP);
            Game.Instance.player.Wellbeing += w;
            Game.Instance.player.Hunger = n;
        }
    }
}
