/*
 * Lake feature that cools temperature by 2 and has no walk cost but a high pathing weight. Its
 * fish stock is filled only with freshwater species.
 */
using System.Linq;
using System.Collections.Generic;

namespace Archmage
{
    class FeatureLake : Feature
    {
        public FeatureLake() : base()
        {
            name = "Lake";
            type = EnvironmentFeatures.Lake;
            sortingLayer = HexMapLayer.TerrainFeatures;
            temperatureModifier = -2f;
			walkCostModifier = 0f;
			pathingWeightModifier = 25f;
        }
        public override void FinalSetup()
        {
            base.FinalSetup();
        }

        /// <summary>
        /// Keeps only species marked freshWater and sorts them by ascending minSkill before the
        /// world adds them to the location.
        /// </summary>
        public override void ApplyFishResourceToLocation(Location location)
        {
            List<FishSpecies> potentialFish = Game.Instance.world.GetFishSpecies();

            potentialFish = potentialFish.Where(f => f.freshWater == true).ToList();
            potentialFish = potentialFish.OrderBy(f => f.minSkill).ToList();

            Game.Instance.world.AddFishResource(potentialFish, location);
        }
    }
}
