/*
 * Ocean feature that has no walk cost but a high pathing weight. It stocks only saltwater fish.
 */
using System.Linq;
using System.Collections.Generic;

namespace Archmage
{
    class FeatureOcean : Feature
    {
        public FeatureOcean() : base()
        {
            name = "Ocean";
            type = EnvironmentFeatures.Ocean;
            sortingLayer = HexMapLayer.TerrainFeatures;
			walkCostModifier = 0f;
			pathingWeightModifier = 25f;
        }

		public override void FinalSetup()
		{
			base.FinalSetup();
		}

        /// <summary>
        /// Keeps only species marked saltWater and sorts them by ascending minSkill, then passes
        /// that list to the world, which does the actual placement.
        /// </summary>
        public override void ApplyFishResourceToLocation(Location location)
        {
            List<FishSpecies> potentialFish = Game.Instance.world.GetFishSpecies();

            potentialFish = potentialFish.Where(f => f.saltWater == true).ToList();
            potentialFish = potentialFish.OrderBy(f => f.minSkill).ToList();

            Game.Instance.world.AddFishResource(potentialFish, location);
        }
    }
}
