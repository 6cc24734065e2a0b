/*
 * Base for vessel items that sit at a map Location and list an upkeep cost. Design properties read
 * values such as speed, upkeep and travel restrictions from the item template, and
 * RefreshDescriptionState turns them into full and brief description text, with subclasses adding
 * a line through SpecialDescription. Placement goes through a MapTargetBoat built in UseInternal,
 * and UpdateLocation keeps currentLocation and the location's boat field pointing at each other.
 * On save the location is stored as a row id, which FillReference resolves back to a Location.
 */
using System;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public abstract class Boat : Item
    {
        /// <summary>
        /// Weights for CreateRandomBoat, matched by position to the row boat, ship and magic ship;
        /// together they total 100.
        /// </summary>
        [DesignUnsupported] private static int rowBoatChance = 60;
        [DesignUnsupported] private static int shipChance = 30;
        [DesignUnsupported] private static int magicShipChance = 10;

        [Design] public bool playerOnly => newItemTemplate.GetInstanceValue<bool>("playerOnly", ownerContext);
        [Design] public bool shallowsOnly => newItemTemplate.GetInstanceValue<bool>("shallowsOnly", ownerContext);
        [Design] public int upkeep => newItemTemplate.GetInstanceValue<int>("upkeep", ownerContext);
        [Design] public float speedModifier => newItemTemplate.GetInstanceValue<float>("speedModifier", ownerContext);

        [Design] 
        public string mapImageName => newItemTemplate.GetInstanceValue<string>("mapImageName", ownerContext);
        [Design]
        public string movementSoundTrigger => newItemTemplate.GetInstanceValue<string>("movementSoundTrigger", ownerContext);

        
        protected string successfulPlacementText = "You place the vessel in the water.";
        /// <summary>
        /// Change this through UpdateLocation so the Location's boat field stays in step with it.
        /// </summary>
        public Location currentLocation;

        public Boat()
        {
            // Skipped while loading, so building boats from save rows in Extract does not draw
            // fresh ids from Game.
            if (ApplicationMaster.isLoading)
            {
                return;
            }

            id = Game.Instance.GetNextId().ToString();
        }

        /// <summary>
        /// With the hex map open, the player picks a target within one hex. Otherwise the boat is
        /// placed at the player's current location.
        /// </summary>
        protected override void UseInternal(System.Random random = null)
        {
            MapTargetBoat mapTarget = new MapTargetBoat(this, successfulPlacementText);
            if (HUDController.Instance.IsHexMapShowing)
            {
                HUDController.Instance.hexMapUI.ActivateMapTargeting(mapTarget, 1);
            }
            else
            {
                // Without the hex map the click handler runs at once with the player's location,
                // so the player makes no choice.
                mapTarget.HandleMapClick(Game.Instance.player.currentLocation);
            }
        }
        
        protected override void RefreshDescriptionState()
        {
            // Joins the speed, upkeep, restriction and special lines with newlines; each flag adds
            // its line only when set and gives an empty string otherwise.
            itemSpecificText = utility.ElementsToStringOnlyContent("\n", new[]
            {
                Tag.GoodBadNumberOrNothing(speedModifier, "Speed", false),
                $"Upkeep: {Tag.Gold(upkeep, true)}/month",
                playerOnly ? Tag.Field("No room for baggage animals") : "",
                shallowsOnly ? Tag.Field("Fit for traversing waters no less pleasant than rivers and lakes") : "",
                "\n" + SpecialDescription()
            }).Trim();

            itemSpecificBriefText = utility.ElementsToStringOnlyContent(", ",
                Tag.GoodBadNumberOrNothing(speedModifier, "Speed", false), SpecialMenuDescription()).Trim();
        }

        protected virtual string SpecialDescription()
        {
            return "";
        }

        protected virtual string SpecialMenuDescription()
        {
            return SpecialDescription();
        }

        public static Boat CreateRandomBoat()
        {
            Boat[] options = new Boat[3] { new BoatRowBoat(), new BoatShip(), new BoatMagicShip() };
            int[] chances = new int[3] { rowBoatChance, shipChance, magicShipChance };
            return utility.ChooseWeightedCustom(options, chances);
        }

        public virtual void OnPurchase()
        {
        }

        public virtual void OnSell()
        {
        }

        public virtual void OnMove()
        {
        }

        public virtual void OnLeave()
        {
        }

        public virtual void OnBoard()
        {
        }
        
        public void UpdateLocation(Location location)
        {
            // Clear the old location's link first so it no longer points at this boat.
            if (currentLocation != null)
            {
                currentLocation.boat = null;
            }

            // Passing null takes the boat off the map: the old link is cleared and currentLocation
            // becomes null.
            if (location != null)
            {
                location.boat = this;
            }
            currentLocation = location;
        }

        public abstract class BoatDataRow : ItemDataRow
        {
            public ulong currentLocationId;

            public override void SetBaseItemRow(Item item)
            {
                base.SetBaseItemRow(item);

                Boat boat = (Boat)item;
                // Saving the boat also saves its location's row; with no location the stored id is
                // 0.
                currentLocationId = boat.currentLocation?.CreateDataRow() ?? 0;
            }
        }
        
        public override void FillReference(BaseDataRow row)
        {
            base.FillReference(row);
            
            BoatDataRow dataRow = (BoatDataRow)row;
            // Only currentLocation is restored here; unlike UpdateLocation, the Location's boat
            // field is not set.
            currentLocation = (Location)GameSaveSystem.GetById(dataRow.currentLocationId);
        }
    }
}
